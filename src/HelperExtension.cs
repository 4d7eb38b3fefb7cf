/*
 * Extension helpers for Unity renderers, sprites and text anchors. The renderer setters change
 * colour or main texture on a per-renderer material copy during play and on the shared material
 * otherwise. The sprite helpers give a sprite's local-space quad corners and its normalized
 * texture coordinates. The anchor helper gives the offset that places a box of given size relative
 * to an anchor point.
 */
using UnityEngine;

public static class RendererHelper
{
    public static void SetRGB(this Renderer renderer, Vector3 rgb)
    {
        // During play, renderer.material returns an instance owned by this renderer, so other
        // renderers sharing the asset keep their look; outside play the shared asset itself is
        // edited.
        var material = Application.isPlaying ? renderer.material : renderer.sharedMaterial;
        // A missing or destroyed material makes the call a silent no-op.
        if (material)
        {
            // Read-modify-write, so the existing alpha is kept.
            var color = material.color;
            color.r = rgb.x;
            color.g = rgb.y;
            color.b = rgb.z;
            material.color = color;
        }
    }

    public static void SetAlpha(this Renderer renderer, float a)
    {
        var material = Application.isPlaying ? renderer.material : renderer.sharedMaterial;
        if (material)
        {
            // Only alpha changes; the current RGB is preserved.
            var color = material.color;
            color.a = a;
            material.color = color;
        }
    }

    public static void SetColor(this Renderer renderer, Color color)
    {
        var material = Application.isPlaying ? renderer.material : renderer.sharedMaterial;
        if (material)
        {
            material.color = color;
        }
    }

    public static void SetTexture(this Renderer renderer, Texture texture)
    {
        var material = Application.isPlaying ? renderer.material : renderer.sharedMaterial;
        if (material)
        {
            material.mainTexture = texture;
        }
    }
};

public static class SpriteHelper
{
    public static float GetWidth(this Sprite sprite)
    {
        return sprite.bounds.size.x;
    }

    public static float GetHeight(this Sprite sprite)
    {
        return sprite.bounds.size.y;
    }

    public static void GetVertices(this Sprite sprite, out float left, out float top, out float right, out float bottom)
    {
        // Pivot is in pixels, so dividing by pixelsPerUnit gives units: pivot (50,50) at 100 ppu
        // with bounds size 1 gives left = -0.5, right = 0.5.
        left = -sprite.pivot.x / sprite.pixelsPerUnit;
        right = left + sprite.bounds.size.x;

        bottom = -sprite.pivot.y / sprite.pixelsPerUnit;
        top = bottom + sprite.bounds.size.y;
    }

    public static void GetUVs(this Sprite sprite, out float uvLeft, out float uvTop, out float uvRight, out float uvBottom)
    {
        var texture = sprite.texture;
        if (texture)
        {
            var rect = sprite.textureRect;
            var offset = sprite.textureRectOffset;

            // Pixel positions are divided by texture size to get 0..1 UVs: rect.x 64, offset 0,
            // width 64 on a 256-wide texture gives uvLeft 0.25, uvRight 0.5.
            uvLeft = (rect.x + offset.x) / texture.width;
            uvRight = uvLeft + rect.width / texture.width;

            uvBottom = (rect.y + offset.y) / texture.height;
            uvTop = uvBottom + rect.height / texture.height;
        }
        else
        {
            // Without a texture all UVs are zero.
            uvLeft = uvTop = uvRight = uvBottom = 0f;
        }
    }
};

public static class TextAnchorHelper
{
    /// <summary>
    /// Returns the box's lower-left corner relative to the anchor, with y up: MiddleCenter with
    /// width 4, height 2 gives (-2, -1).
    /// </summary>
    public static Vector2 GetAnchoredPosition(this TextAnchor anchor, float width, float height)
    {
        if (anchor == TextAnchor.UpperLeft)
        {
            return new Vector2(0f, -height);
        }
        else if (anchor == TextAnchor.UpperCenter)
        {
            return new Vector2(-width * 0.5f, -height);
        }
        else if (anchor == TextAnchor.UpperRight)
        {
            return new Vector2(-width, -height);
        }
        else if (anchor == TextAnchor.MiddleLeft)
        {
            return new Vector2(0f, -height * 0.5f);
        }
        else if (anchor == TextAnchor.MiddleCenter)
        {
            return new Vector2(-width * 0.5f, -height * 0.5f);
        }
        else if (anchor == TextAnchor.MiddleRight)
        {
            return new Vector2(-width, -height * 0.5f);
        }
        else if (anchor == TextAnchor.LowerLeft)
        {
            return new Vector2(0f, 0f);
        }
        else if (anchor == TextAnchor.LowerCenter)
        {
            return new Vector2(-width * 0.5f, 0f);
        }
        else if (anchor == TextAnchor.LowerRight)
        {
            return new Vector2(-width, 0f);
        }
        else
        {
            // Unmatched values fall back to the LowerLeft offset.
            return new Vector2(0f, 0f);
        }
    }
};
