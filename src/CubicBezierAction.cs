/*
 * Moves a Transform along a cubic Bézier curve, in world or local space, over a fixed duration.
 * The curve starts at the position read in Play, bends toward two control points and ends at an
 * end point. Play records the start and zeroes the clock. Each Update advances the clock and
 * evaluates the curve in Bernstein form at the normalized time. Stop can snap to the end point and
 * Reset returns to the start. For BezierBy, the control points and the end are offsets, and Play
 * turns them into absolute positions.
 */
using UnityEngine;

public class CubicBezierAction : BaseAction
{
    private Vector3 _start = Vector3.zero;
    private Vector3 _control1 = Vector3.zero;
    private Vector3 _control2 = Vector3.zero;
    private Vector3 _end = Vector3.zero;
    private bool _isRelative = false;
    private bool _isLocal = false;
    private float _duration = 0f;
    private float _time = 0f;
    private Transform _transform = null;

    public CubicBezierAction(Vector3 control1, Vector3 control2, Vector3 end, bool isRelative, bool isLocal, float duration)
    {
        _control1 = control1;
        _control2 = control2;
        _end = end;
        _isRelative = isRelative;
        _isLocal = isLocal;
        _duration = duration;
    }

    public static CubicBezierAction BezierTo(Vector3 control1, Vector3 control2, Vector3 end, float duration, bool isLocal = false)
    {
        return new CubicBezierAction(control1, control2, end, false, isLocal, duration);
    }

    public static CubicBezierAction BezierBy(Vector3 control1, Vector3 control2, Vector3 end, float duration, bool isLocal = false)
    {
        return new CubicBezierAction(control1, control2, end, true, isLocal, duration);
    }

    public override void Play(GameObject target)
    {
        _transform = target.transform;
        _start = _isLocal ? _transform.localPosition : _transform.position;
        _time = 0f;

        // Adds the start position to the offset control points and end, in place, once the start
        // is known.
        if (_isRelative)
        {
            _control1 += _start;
            _control2 += _start;
            _end += _start;
        }
    }

    public override void Reset()
    {
        if (_isLocal)
        {
            _transform.localPosition = _start;
        }
        else
        {
            _transform.position = _start;
        }
    }

    public override void Stop(bool forceEnd = false)
    {
        // Setting the clock to the duration makes IsFinished report true even without forceEnd.
        if (_time < _duration)
        {
            _time = _duration;

            if (forceEnd)
            {
                if (_isLocal)
                {
                    _transform.localPosition = _end;
                }
                else
                {
                    _transform.position = _end;
                }
            }
        }
    }

    public override bool IsFinished()
    {
        return _time >= _duration;
    }

    public override bool Update(float deltaTime)
    {
        if (_time < _duration)
        {
            _time += deltaTime;

            // Clamps t to 1 once the duration is passed, so the last frame lands exactly on _end.
            // For example, with duration 1 and time going from 0.9 to 1.1, t becomes 1, b3 becomes
            // 1 and the rest become 0.
            float t = _time < _duration ? _time / _duration : 1f;
            float u = 1f - t;
            // The four Bernstein weights always sum to 1. At t = 0.5 they are 0.125, 0.375, 0.375
            // and 0.125.
            float b0 = u * u * u;
            float b1 = 3 * u * u * t;
            float b2 = 3 * u * t * t;
            float b3 = t * t * t;
            float x = b0 * _start.x + b1 * _control1.x + b2 * _control2.x + b3 * _end.x;
            float y = b0 * _start.y + b1 * _control1.y + b2 * _control2.y + b3 * _end.y;
            float z = b0 * _start.z + b1 * _control1.z + b2 * _control2.z + b3 * _end.z;

            if (_isLocal)
            {
                _transform.localPosition = new Vector3(x, y, z);
            }
            else
            {
                _transform.position = new Vector3(x, y, z);
            }
        }

        return _time >= _duration;
    }
}
