/// <summary>
/// Blends a value from Start to End over a duration, in the given direction. Backward runs from end
/// to start, PingPong goes there and back (a duration each way), and the loops never finish.
/// </summary>
public class LerpHelper<T>
{
    private static readonly IMathHelper<T> Arithmetic = MathHelper.GetHelper<T>();

    private T _start;
    private T _end;
    private bool _isRelative;
    private float _duration;
    private Easer _easer;
    private LerpDirection _direction;
    private float _time;
    private bool _isFinished = true;

    public void Construct(T end, bool isRelative, float duration, Easer easer, LerpDirection direction)
    {
        _end = end;
        _isRelative = isRelative;
        _duration = duration;
        _easer = easer;
        _direction = direction;
    }

    public T Start
    {
        get => _start;
        set => _start = value;
    }

    /// <summary>
    /// A relative end is an offset from Start.
    /// </summary>
    public T End => _isRelative ? Arithmetic.Add(_start, _end) : _end;

    public void Play()
    {
        _time = 0.0f;
        _isFinished = false;
    }

    public void Stop()
    {
        _isFinished = true;
    }

    public bool IsFinished()
    {
        return _isFinished;
    }

    public T Update(float deltaTime)
    {
        _time += deltaTime;
        float t = (_duration > 0.0f) ? (_time / _duration) : float.MaxValue;
        float factor;

        switch (_direction)
        {
            case LerpDirection.Backward:
                factor = 1.0f - Finish(t, 1.0f);
                break;

            case LerpDirection.ForwardLoop:
                factor = t % 1.0f;
                break;

            case LerpDirection.BackwardLoop:
                factor = 1.0f - t % 1.0f;
                break;

            case LerpDirection.PingPong:
                t = Finish(t, 2.0f);
                factor = (t <= 1.0f) ? t : 2.0f - t;
                break;

            case LerpDirection.PingPongLoop:
                t %= 2.0f;
                factor = (t <= 1.0f) ? t : 2.0f - t;
                break;

            default:
                factor = Finish(t, 1.0f);
                break;
        }

        if (_easer != null)
            factor = _easer(factor);

        return Arithmetic.Lerp(_start, End, factor);
    }

    private float Finish(float t, float length)
    {
        if (t >= length)
        {
            _isFinished = true;
            return length;
        }

        return t;
    }
}
