/*
 * At startup, stretches the background sprite to fill the camera view around a content size chosen
 * to match the camera aspect. Four marker transforms give a minimum rectangle that must stay
 * visible. GetContentSize fits an aspect-matched size between that minimum and the sprite's own
 * size. When a fit is found, the sprite is scaled so that size fills the screen, and a target
 * transform is shifted left by half of any extra width. The component then destroys itself.
 * OnDrawGizmos runs the same sizing in the editor to preview the result.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    public Transform minSizeLeft;
    public Transform minSizeTop;
    public Transform minSizeRight;
    public Transform minSizeBottom;

    public Transform targetTransform;

    private void Awake()
    {
        var sprite = GetComponent<SpriteRenderer>().sprite;
        var bgWidth = sprite.bounds.size.x;
        var bgHeight = sprite.bounds.size.y;

        // 可理解为用户提供的可伸缩背景范围
        var minLeft = minSizeLeft.position.x;
        var minRight = minSizeRight.position.x;
        var minBottom = minSizeBottom.position.y;
        var minTop = minSizeTop.position.y;
        // The marker rectangle is measured in world units, while bgWidth and bgHeight come from
        // the sprite's unscaled bounds.
        var minWidth = minRight - minLeft;
        var minHeight = minTop - minBottom;

        var camera = Camera.main;
        var aspectRatio = camera.aspect;
        var cameraHeight = camera.orthographicSize * 2;
        var cameraWidth = cameraHeight * aspectRatio;

        // Scaling and shifting only happen when a fitting size exists; on false the sprite keeps
        // its authored scale.
        if (GetContentSize(minWidth, minHeight, bgWidth, bgHeight, aspectRatio, out var width, out var height))
        {
            if (targetTransform != null)
            {
                // Half of the extra width, e.g. minWidth 10 and width 12 give delta 1, so the
                // target moves 1 unit left.
                var delta = (width - minWidth) * 0.5f;
                if (delta != 0)
                {
                    var position = targetTransform.position;
                    position.x -= delta;
                    targetTransform.position = position;
                }
            }

            // The content size maps onto the whole camera view, e.g. a camera 20 units wide and
            // content width 10 give scaleX 2.
            var scaleX = cameraWidth / width;
            var scaleY = cameraHeight / height;
            transform.localScale = new Vector3(scaleX, scaleY, 1);
        }

        // 不再需要此组件, 删除节省效率
        Destroy(this);
    }

    // aspect为宽高比
    private bool GetContentSize(float minWidth, float minHeight, float maxWidth, float maxHeight, float aspect, out float width, out float height)
    {
        // The first attempt keeps the full minimum width and derives the height from the aspect.
        // E.g. minWidth 16 and aspect 2 give height 8, which is accepted if minHeight ≤ 8 ≤
        // maxHeight.
        var curWidth = minWidth;
        var curHeight = minWidth / aspect; 
        
        if (curHeight >= minHeight && curHeight <= maxHeight)
        {
            width = curWidth;
            height = curHeight;
            return true;
        }

        // The second attempt keeps the full minimum height and derives the width, accepted if it
        // lies between minWidth and maxWidth.
        curHeight = minHeight;
        curWidth = minHeight * aspect; 
        if (curWidth >= minWidth && curWidth <= maxWidth)
        {
            width = curWidth;
            height = curHeight;
            return true;
        }

        // 此分支表示用户提供的范围太小, 无法满足最小需求, 就要设法扩大来满足

        // 为使高度满足, 需要缩放宽度
        if (minWidth / aspect < minHeight)
        {
            // The height-based size is returned even though it failed the range check above; false
            // marks that it does not fit.
            height = minHeight;
            width = height * aspect;
            return false;
        }

        // 为使宽度满足, 需要缩放高度
        if (curWidth < minWidth)
        {
            // curWidth still holds minHeight * aspect from the second attempt, so the width-based
            // size is returned instead.
            width = minWidth;
            height = width / aspect;

            return false;
        }

        // Reached when minHeight * aspect equals minWidth, so the minimum rectangle itself is
        // returned.
        width = minWidth;
        height = minHeight;
        return false;
    }

    /// <summary>
    /// Editor preview: blue outlines the marker rectangle, and the computed content size is
    /// outlined green when it fits and red when it does not.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (minSizeLeft == null || minSizeTop == null || minSizeRight == null || minSizeBottom == null)
        {
            return;
        }

        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            return;
        }
        var sprite = spriteRenderer.sprite;
        if (sprite == null)
        {
            return;
        }

        // 可理解为用户提供的可伸缩背景范围
        var minLeft = minSizeLeft.position.x;
        var minRight = minSizeRight.position.x;
        var minBottom = minSizeBottom.position.y;
        var minTop = minSizeTop.position.y;
        Gizmos.color = Color.blue;
        DrawRect(minLeft, minBottom, minRight, minTop);

        var minWidth = minRight - minLeft;
        var minHeight = minTop - minBottom;

        var bgWidth = sprite.bounds.size.x;
        var bgHeight = sprite.bounds.size.y;

        var res = GetContentSize(minWidth, minHeight, bgWidth, bgHeight, Camera.main.aspect, out var width, out var height);

        // The content rectangle is centred on the world origin, not on this object's position.
        var left = -width * 0.5f;
        var right = -left;
        var bottom = -height * 0.5f;
        var top = -bottom;
        Gizmos.color = res ? Color.green : Color.red;
        DrawRect(left, bottom, right, top);
    }

    // 左下坐标 (x1, y1) 右上坐标 (x2, y2)
    private void DrawRect(float x1, float y1, float x2, float y2)
    {
        // Corners go counter-clockwise from bottom-left in the z = 0 plane.
        var p1 = new Vector3(x1, y1);
        var p2 = new Vector3(x1, y2);
        var p3 = new Vector3(x2, y2);
        var p4 = new Vector3(x2, y1);
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p4);
        Gizmos.DrawLine(p4, p1);
    }

}
