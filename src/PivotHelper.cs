/*
 * Turns a pivot into the bounds of a box of the given width and height, placed so that the pivot
 * point sits at the origin. Each case chooses left and bottom; right and top then follow by adding
 * the size.
 */
using UnityEngine;

public static class PivotHelper
{
    public static void GetVertices(this Pivot pivot, float width, float height, out float left, out float top, out float right, out float bottom)
    {
        switch (pivot)
        {
            case Pivot.Center:
                left = -width * 0.5f;
                bottom = -height * 0.5f;
                break;

            case Pivot.TopLeft:
                left = 0;
                bottom = -height;
                break;

            case Pivot.Top:
                left = -width * 0.5f;
                bottom = -height;
                break;

            case Pivot.TopRight:
                left = -width;
                bottom = -height;
                break;

            case Pivot.Left:
                left = 0;
                bottom = -height * 0.5f;
                break;

            case Pivot.Right:
                left = -width;
                bottom = -height * 0.5f;
                break;

            case Pivot.BottomLeft:
                left = 0;
                bottom = 0;
                break;

            case Pivot.Bottom:
                left = -width * 0.5f;
                bottom = 0;
                break;

            case Pivot.BottomRight:
                left = -width;
                bottom = 0;
                break;

            // Any pivot value without its own case is treated like Center.
            default:
                left = -width * 0.5f;
                bottom = -height * 0.5f;
                break;
        }

        // Example: TopRight with width 30 and height 10 gives left -30 and bottom -10, so right is
        // 0 and top is 0.
        right = left + width;
        top = bottom + height;
    }
}
