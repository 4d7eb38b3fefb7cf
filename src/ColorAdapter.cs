using UnityEngine;

/// <summary>
/// Reads and writes the colour of one kind of drawable, optionally passing it on to the children.
/// </summary>
public abstract class ColorAdapter
{
    public abstract Vector3 GetRGB();

    public abstract void SetRGB(Vector3 rgb, bool isRecursive);

    public abstract float GetAlpha();

    public abstract void SetAlpha(float a, bool isRecursive);

    /// <summary>
    /// Sets the alpha to the one read at construction times the factor.
    /// </summary>
    public abstract void SetAlphaByFactor(float factor);
}
