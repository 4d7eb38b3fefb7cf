/*
 * Adapts a Renderer's material to ColorAdapter. If the material has a "_TintColor" property, that
 * color is read and written. Otherwise the material's main color is used. The constructor makes
 * this choice once and also stores the alpha at that moment as the base for SetAlphaByFactor. The
 * recursive setters also hand the value to Helper so it is applied to the children.
 */
using UnityEngine;

public class RendererColor : ColorAdapter
{
    private Renderer _renderer;

    private bool _isTint;

    /// <summary>
    /// The alpha at construction time, used as the base that SetAlphaByFactor scales.
    /// </summary>
    private float _a = 1.0f;

    public RendererColor(Renderer renderer)
    {
        _renderer = renderer;

        // In Unity, reading material gives this renderer its own material instance, so changes
        // here do not alter the shared material.
        if (_renderer.material.HasProperty("_TintColor"))
        {
            _a = _renderer.material.GetColor("_TintColor").a;
            _isTint = true;
        }
        else
        {
            _a = _renderer.material.color.a;
            _isTint = false;
        }
    }

    public override Vector3 GetRGB()
    {
        return _isTint ? Helper.RGB(_renderer.material.GetColor("_TintColor")) : Helper.RGB(_renderer.material.color);
    }

    public override void SetRGB(Vector3 rgb, bool isRecursive)
    {
        // Color is a struct, so it is read, changed and written back. The alpha carries over
        // unchanged.
        var color = _isTint ? _renderer.material.GetColor("_TintColor") : _renderer.material.color;
        color.r = rgb.x;
        color.g = rgb.y;
        color.b = rgb.z;

        if (_isTint)
        {
            _renderer.material.SetColor("_TintColor", color);
        }
        else
        {
            _renderer.material.color = color;
        }

        if (isRecursive)
        {
            Helper.SetRGBInChildren(_renderer.gameObject, rgb);
        }
    }

    public override float GetAlpha()
    {
        return _isTint ? _renderer.material.GetColor("_TintColor").a : _renderer.material.color.a;
    }

    public override void SetAlpha(float a, bool isRecursive)
    {
        var color = _isTint ? _renderer.material.GetColor("_TintColor") : _renderer.material.color;
        color.a = a;

        if (_isTint)
        {
            _renderer.material.SetColor("_TintColor", color);
        }
        else
        {
            _renderer.material.color = color;
        }

        if (isRecursive)
        {
            Helper.SetAlphaInChildren(_renderer.gameObject, a);
        }
    }

    public override void SetAlphaByFactor(float factor)
    {
        var color = _isTint ? _renderer.material.GetColor("_TintColor") : _renderer.material.color;
        // Scales the alpha from construction, not the current one, so repeated calls do not add
        // up. For example, with a base of 0.8 and factor 0.5 the alpha becomes 0.4 every time.
        // Children are not changed.
        color.a = _a * factor;

        if (_isTint)
        {
            _renderer.material.SetColor("_TintColor", color);
        }
        else
        {
            _renderer.material.color = color;
        }
    }
}
