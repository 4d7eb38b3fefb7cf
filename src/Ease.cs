/// <summary>
/// Maps a tween's progress (0 to 1) to its eased progress. Null means linear.
/// </summary>
public delegate float Easer(float t);

public static class Ease
{
    public static readonly Easer Linear = t => t;

    /// <summary>
    /// Overshoots the end a little, then settles on it.
    /// </summary>
    public static readonly Easer BackOut = t =>
    {
        const float s = 1.70158f;
        t -= 1.0f;
        return t * t * ((s + 1.0f) * t + s) + 1.0f;
    };
}
