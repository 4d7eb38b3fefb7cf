/*
 * Wraps a UI Graphic so colour code can read and set its RGB and alpha separately, and optionally
 * push the same value down the hierarchy through Helper. SetAlphaByFactor works from the alpha
 * captured in the constructor, not the current one, so repeated fades don't compound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colour adapter for a UI Graphic; the alpha read at construction is the base that SetAlphaByFactor
/// scales.
/// </summary>
public class GraphicColor : ColorAdapter
{
    private Graphic _graphic;

    private float _a = 1.0f;

    public GraphicColor(Graphic graphic)
    {
        _graphic = graphic;
        // Captured only once: later SetAlpha calls don't move this base, so a factor of 1 brings
        // back the alpha the graphic had at construction.
        _a = _graphic.color.a;
    }

    public override Vector3 GetRGB()
    {
        return Helper.RGB(_graphic.color);
    }

    public override void SetRGB(Vector3 rgb, bool isRecursive)
    {
        var color = _graphic.color;
        color.r = rgb.x;
        color.g = rgb.y;
        color.b = rgb.z;
        _graphic.color = color;

        // The recursive pass starts at this graphic's own GameObject, and each component reached
        // keeps its own alpha.
        if (isRecursive)
        {
            Helper.SetRGBInChildren(_graphic.gameObject, rgb);
        }
    }

    public override float GetAlpha()
    {
        return _graphic.color.a;
    }

    public override void SetAlpha(float a, bool isRecursive)
    {
        var color = _graphic.color;
        color.a = a;
        _graphic.color = color;

        if (isRecursive)
        {
            Helper.SetAlphaInChildren(_graphic.gameObject, a);
        }
    }

    public override void SetAlphaByFactor(float factor)
    {
        var color = _graphic.color;
        // Example: base alpha 0.8 and factor 0.5 give 0.4; a later factor of 1 gives 0.8 again,
        // whatever SetAlpha set in between. Children are not touched.
        color.a = _a * factor;
        _graphic.color = color;
    }
}
