/*
 * Supplies per-type arithmetic for interpolation, plus a direction enum with a test for the
 * looping values. IMathHelper<T> defines one set of add, subtract, lerp and scaled-add operations,
 * and five helper classes implement it for int, float, Vector2, Vector3 and Color, each through
 * one static instance with no fields. Generic code asks MathHelper.GetHelper<T>() for the matching
 * instance, so the type test happens there and not inside each operation. Each operation comes as
 * a returning form and as an out form that writes the result component by component.
 */
using System;
using UnityEngine;

public enum LerpDirection
{
    Forward,
    Backward,
    ForwardLoop,
    BackwardLoop,
    PingPong,
    PingPongLoop,
}

public static class LerpDirectionHelper
{
    /// <summary>
    /// Only the loops, ForwardLoop, BackwardLoop and PingPongLoop, return true. Every other value
    /// counts as finite here.
    /// </summary>
    public static bool IsInfinite(this LerpDirection direction)
    {
        return direction == LerpDirection.ForwardLoop || direction == LerpDirection.BackwardLoop || direction == LerpDirection.PingPongLoop;
    }
}

/// <summary>
/// Lerp takes the end value and scales end minus start, while Lerp2 takes that difference already
/// computed and adds delta times t; both give the same result when delta equals end minus start. No
/// implementation here clamps t, so t = 1.5 with start 0 and end 10 gives 15.
/// </summary>
public interface IMathHelper<T>
{
    T Add(T a, T b);
    T Subtract(T a, T b);
    T Lerp(T start, T end, float t);
    T Lerp2(T start, T delta, float t);
    void Add(T a, T b, out T value);
    void Subtract(T a, T b, out T value);
    void Lerp(T start, T end, float t, out T value);
    void Lerp2(T start, T delta, float t, out T value);
    void AddByMultiply(ref T a, T b, float factor);
}

public static class MathHelper
{
    /// <summary>
    /// Compares typeof(T) with the five supported types and returns the matching instance; the as
    /// cast succeeds for each match because each helper implements IMathHelper of exactly that
    /// type. Any other T, such as double or Quaternion, falls through to null, so a null result
    /// means the type has no helper.
    /// </summary>
    public static IMathHelper<T> GetHelper<T>()
    {
        Type type = typeof(T);
        if (type == typeof(int))
        {
            return IntHelper.Instance as IMathHelper<T>;
        }
        if (type == typeof(float))
        {
            return FloatHelper.Instance as IMathHelper<T>;
        }
        if (type == typeof(Vector2))
        {
            return Vector2Helper.Instance as IMathHelper<T>;
        }
        if (type == typeof(Vector3))
        {
            return Vector3Helper.Instance as IMathHelper<T>;
        }
        if (type == typeof(Color))
        {
            return ColorHelper.Instance as IMathHelper<T>;
        }

        return null;
    }
}

/// <summary>
/// The lerp forms and AddByMultiply compute in float and cast back to int, which truncates toward
/// zero instead of rounding: Lerp(0, 10, 0.55f) gives 5 from 5.5, and Lerp(0, -10, 0.55f) gives -5
/// from -5.5.
/// </summary>
public class IntHelper : IMathHelper<int>
{
    /// <summary>
    /// The helper holds no state, so this one shared instance can serve every caller.
    /// </summary>
    public static readonly IntHelper Instance = new IntHelper();

    public int Add(int a, int b)
    {
        return a + b;
    }

    public int Subtract(int a, int b)
    {
        return a - b;
    }

    public int Lerp(int start, int end, float t)
    {
        return (int)(start + (end - start) * t);
    }

    public int Lerp2(int start, int delta, float t)
    {
        return (int)(start + delta * t);
    }

    public void Add(int a, int b, out int value)
    {
        value = a + b;
    }

    public void Subtract(int a, int b, out int value)
    {
        value = a - b;
    }

    public void Lerp(int start, int end, float t, out int value)
    {
        value = (int)(start + (end - start) * t);
    }

    public void Lerp2(int start, int delta, float t, out int value)
    {
        value = (int)(start + delta * t);
    }

    public void AddByMultiply(ref int a, int b, float factor)
    {
        a = (int)(a + b * factor);
    }
}

public class FloatHelper : IMathHelper<float>
{
    public static readonly FloatHelper Instance = new FloatHelper();

    public float Add(float a, float b)
    {
        return a + b;
    }

    public float Subtract(float a, float b)
    {
        return a - b;
    }

    public float Lerp(float start, float end, float t)
    {
        return start + (end - start) * t;
    }

    public float Lerp2(float start, float delta, float t)
    {
        return start + delta * t;
    }

    public void Add(float a, float b, out float value)
    {
        value = a + b;
    }

    public void Subtract(float a, float b, out float value)
    {
        value = a - b;
    }

    public void Lerp(float start, float end, float t, out float value)
    {
        value = start + (end - start) * t;
    }

    public void Lerp2(float start, float delta, float t, out float value)
    {
        value = start + delta * t;
    }

    /// <summary>
    /// Adds a scaled step in place: a = 2, b = 4 and factor = 0.5 leave a at 4.
    /// </summary>
    public void AddByMultiply(ref float a, float b, float factor)
    {
        a = a + b * factor;
    }
}

public class Vector2Helper : IMathHelper<Vector2>
{
    public static readonly Vector2Helper Instance = new Vector2Helper();

    public Vector2 Add(Vector2 a, Vector2 b)
    {
        return a + b;
    }

    public Vector2 Subtract(Vector2 a, Vector2 b)
    {
        return a - b;
    }

    public Vector2 Lerp(Vector2 start, Vector2 end, float t)
    {
        return start + (end - start) * t;
    }

    public Vector2 Lerp2(Vector2 start, Vector2 delta, float t)
    {
        return start + delta * t;
    }

    /// <summary>
    /// An out struct parameter counts as assigned once every field is written, so setting x and y
    /// is enough for the method to compile and return a complete value.
    /// </summary>
    public void Add(Vector2 a, Vector2 b, out Vector2 value)
    {
        value.x = a.x + b.x;
        value.y = a.y + b.y;
    }

    public void Subtract(Vector2 a, Vector2 b, out Vector2 value)
    {
        value.x = a.x - b.x;
        value.y = a.y - b.y;
    }

    public void Lerp(Vector2 start, Vector2 end, float t, out Vector2 value)
    {
        value.x = start.x + (end.x - start.x) * t;
        value.y = start.y + (end.y - start.y) * t;
    }

    public void Lerp2(Vector2 start, Vector2 delta, float t, out Vector2 value)
    {
        value.x = start.x + delta.x * t;
        value.y = start.y + delta.y * t;
    }

    /// <summary>
    /// Changes the caller's variable through ref, one component at a time, rather than returning a
    /// new vector.
    /// </summary>
    public void AddByMultiply(ref Vector2 a, Vector2 b, float factor)
    {
        a.x += b.x * factor;
        a.y += b.y * factor;
    }
}

/// <summary>
/// Follows the same pattern as Vector2Helper with a z component added; each out form writes x, y
/// and z so the result is fully assigned.
/// </summary>
public class Vector3Helper : IMathHelper<Vector3>
{
    public static readonly Vector3Helper Instance = new Vector3Helper();

    public Vector3 Add(Vector3 a, Vector3 b)
    {
        return a + b;
    }

    public Vector3 Subtract(Vector3 a, Vector3 b)
    {
        return a - b;
    }

    public Vector3 Lerp(Vector3 start, Vector3 end, float t)
    {
        return start + (end - start) * t;
    }

    public Vector3 Lerp2(Vector3 start, Vector3 delta, float t)
    {
        return start + delta * t;
    }

    public void Add(Vector3 a, Vector3 b, out Vector3 value)
    {
        value.x = a.x + b.x;
        value.y = a.y + b.y;
        value.z = a.z + b.z;
    }

    public void Subtract(Vector3 a, Vector3 b, out Vector3 value)
    {
        value.x = a.x - b.x;
        value.y = a.y - b.y;
        value.z = a.z - b.z;
    }

    public void Lerp(Vector3 start, Vector3 end, float t, out Vector3 value)
    {
        value.x = start.x + (end.x - start.x) * t;
        value.y = start.y + (end.y - start.y) * t;
        value.z = start.z + (end.z - start.z) * t;
    }

    public void Lerp2(Vector3 start, Vector3 delta, float t, out Vector3 value)
    {
        value.x = start.x + delta.x * t;
        value.y = start.y + delta.y * t;
        value.z = start.z + delta.z * t;
    }

    public void AddByMultiply(ref Vector3 a, Vector3 b, float factor)
    {
        a.x += b.x * factor;
        a.y += b.y * factor;
        a.z += b.z * factor;
    }
}

/// <summary>
/// Treats r, g, b and a as independent floats with no clamping, so adding two colours with alpha 1
/// yields alpha 2, and Lerp blends alpha along with the colour channels.
/// </summary>
public class ColorHelper : IMathHelper<Color>
{
    public static readonly ColorHelper Instance = new ColorHelper();

    public Color Add(Color a, Color b)
    {
        return a + b;
    }

    public Color Subtract(Color a, Color b)
    {
        return a - b;
    }

    public Color Lerp(Color start, Color end, float t)
    {
        return start + (end - start) * t;
    }

    public Color Lerp2(Color start, Color delta, float t)
    {
        return start + delta * t;
    }

    public void Add(Color a, Color b, out Color value)
    {
        value.r = a.r + b.r;
        value.g = a.g + b.g;
        value.b = a.b + b.b;
        value.a = a.a + b.a;
    }

    public void Subtract(Color a, Color b, out Color value)
    {
        value.r = a.r - b.r;
        value.g = a.g - b.g;
        value.b = a.b - b.b;
        value.a = a.a - b.a;
    }

    public void Lerp(Color start, Color end, float t, out Color value)
    {
        value.r = start.r + (end.r - start.r) * t;
        value.g = start.g + (end.g - start.g) * t;
        value.b = start.b + (end.b - start.b) * t;
        value.a = start.a + (end.a - start.a) * t;
    }

    public void Lerp2(Color start, Color delta, float t, out Color value)
    {
        value.r = start.r + delta.r * t;
        value.g = start.g + delta.g * t;
        value.b = start.b + delta.b * t;
        value.a = start.a + delta.a * t;
    }

    /// <summary>
    /// Scales all four channels of b, alpha included, before adding them into a.
    /// </summary>
    public void AddByMultiply(ref Color a, Color b, float factor)
    {
        a.r += b.r * factor;
        a.g += b.g * factor;
        a.b += b.b * factor;
        a.a += b.a * factor;
    }
}
