/*
 * Builds a mesh that draws a non-negative integer as a row of digit sprites from an atlas, one
 * quad per digit. Setting Number rebuilds the mesh only when the value changes. The rebuild first
 * measures every digit, then places the row with the pivot helper, then fills vertices, triangles
 * and UVs from left to right.
 */
using UnityEngine;

public class NumberMesh : MeshBehaviour
{
    public DigitAtlas atlas;

    [SerializeField]
    private int _number;

    [SerializeField]
    private float _spacing = 0;

    [SerializeField]
    private Pivot _pivot = Pivot.Center;

    public int Number
    {
        get
        {
            return _number;
        }

        set
        {
            // Skips the rebuild when the value is unchanged, so repeated assignments cost nothing.
            if (_number != value)
            {
                _number = value;

                OnUpdate();
            }
        }
    }

    protected override void OnValidate()
    {
        // Uses the zero digit's sprite as the base sprite, set before base validation runs; with
        // no atlas the sprite is set to null.
        Sprite sprite = null;

        if (atlas != null)
        {
            sprite = atlas.GetDigit(0);
        }

        Sprite = sprite;

        base.OnValidate();
    }

    protected override void OnUpdate()
    {
        // A negative number or a missing atlas leaves an empty mesh instead of drawing anything.
        if (atlas == null || _number < 0)
        {
            if (_mesh != null)
            {
                _mesh.Clear();
            }

            return;
        }

        var digits = _number.ToDigits();
        var count = digits.Length;

        float width = 0;
        float height = 0;
        // The row is as tall as its tallest digit; height holds only the current digit's value.
        float maxHeight = -1f;

        for (int i = 0; i < count; ++i)
        {
            var sprite = atlas.GetDigit(digits[i]);

            width += sprite.GetWidth();

            height = sprite.GetHeight();

            if (height > maxHeight)
            {
                maxHeight = height;
            }
        }

        // Spacing falls only between digits: three digits 10 wide with spacing 2 give 10 * 3 + 2 *
        // 2 = 34.
        width += (count - 1) * _spacing;

        var vertices = new Vector3[count * 4];
        var triangles = new int[count * 6];
        var uvs = new Vector2[count * 4];

        float left, top, right, bottom;
        _pivot.GetVertices(width, maxHeight, out left, out top, out right, out bottom);

        int v = 0;
        int t = 0;
        float start = left;
        float end;

        for (int i = 0; i < count; ++i)
        {
            var sprite = atlas.GetDigit(digits[i]);

            float uMin, vMax, uMax, vMin;
            sprite.GetUVs(out uMin, out vMax, out uMax, out vMin);

            var uv0 = new Vector2(uMin, vMin);
            var uv1 = new Vector2(uMin, vMax);
            var uv2 = new Vector2(uMax, vMin);
            var uv3 = new Vector2(uMax, vMax);

            end = start + sprite.GetWidth();

            // Corners go bottom-left, top-left, bottom-right, top-right; the two triangles share
            // the 1-2 diagonal.
            vertices[v] = new Vector3(start, bottom, 0);
            vertices[v + 1] = new Vector3(start, top, 0);
            vertices[v + 2] = new Vector3(end, bottom, 0);
            vertices[v + 3] = new Vector3(end, top, 0);

            triangles[t] = v;
            triangles[t + 1] = v + 1;
            triangles[t + 2] = v + 2;
            triangles[t + 3] = v + 2;
            triangles[t + 4] = v + 1;
            triangles[t + 5] = v + 3;

            uvs[v] = uv0;
            uvs[v + 1] = uv1;
            uvs[v + 2] = uv2;
            uvs[v + 3] = uv3;

            v += 4;
            t += 6;
            // The next quad starts after this one plus the gap, which matches the width summed
            // above.
            start = end + _spacing;
        }

        UpdateMesh(vertices, triangles, uvs);
    }
}
