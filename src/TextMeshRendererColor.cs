/*
 * Adapts a TextMesh's color to ColorAdapter. RGB and alpha are set by copying the color, changing
 * it and writing it back. Recursive calls also go through Helper to the children. The alpha at
 * construction is the base for SetAlphaByFactor.
 */
using UnityEngine;

public class TextMeshRendererColor : ColorAdapter
{
    private TextMesh _textMesh;

    private float _a = 1.0f;

    public TextMeshRendererColor(TextMesh textMesh)
    {
        _textMesh = textMesh;
        // Stores the starting alpha as the fixed base for SetAlphaByFactor.
        _a = _textMesh.color.a;
    }

    public override Vector3 GetRGB()
    {
        return Helper.RGB(_textMesh.color);
    }

    public override void SetRGB(Vector3 rgb, bool isRecursive)
    {
        var color = _textMesh.color;
        color.r = rgb.x;
        color.g = rgb.y;
        color.b = rgb.z;
        _textMesh.color = color;

        if (isRecursive)
        {
            Helper.SetRGBInChildren(_textMesh.gameObject, rgb);
        }
    }

    public override float GetAlpha()
    {
        return _textMesh.color.a;
    }

    public override void SetAlpha(float a, bool isRecursive)
    {
        var color = _textMesh.color;
        color.a = a;
        _textMesh.color = color;

        if (isRecursive)
        {
            Helper.SetAlphaInChildren(_textMesh.gameObject, a);
        }
    }

    public override void SetAlphaByFactor(float factor)
    {
        var color = _textMesh.color;
        // The result comes from the stored base and does not compound. For example, with a base of
        // 1 and factor 0.25 the alpha becomes 0.25 however often this is called.
        color.a = _a * factor;
        _textMesh.color = color;
    }
}
