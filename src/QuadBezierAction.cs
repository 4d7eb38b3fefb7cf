/*
 * Action that moves a transform along a quadratic Bézier curve, in local or world space. Play
 * records the start and rewinds time; Update advances time and puts the transform on the curve;
 * Stop can jump it to the end and Reset back to the recorded start. Play must come before Reset,
 * Stop or Update, since they use the transform it stores.
 */
using UnityEngine;

/// <summary>
/// Moves a transform along a quadratic Bézier curve from its position at play time through one
/// control point to an end point.
/// </summary>
public class QuadBezierAction : BaseAction
{
    private Vector3 _start = Vector3.zero;
    private Vector3 _control = Vector3.zero;
    private Vector3 _end = Vector3.zero;
    private bool _isLocal = false;
    private float _duration = 0f;
    private float _time = 0f;
    private Transform _transform = null;

    public QuadBezierAction(Vector3 control, Vector3 end, bool isLocal, float duration)
    {
        _control = control;
        _end = end;
        _isLocal = isLocal;
        _duration = duration;
    }

    public static QuadBezierAction BezierTo(Vector3 control, Vector3 end, float duration, bool isLocal = false)
    {
        return new QuadBezierAction(control, end, isLocal, duration);
    }

    public override void Play(GameObject target)
    {
        _transform = target.transform;
        // The start is read at play time, so a replay from a moved transform begins the curve
        // there.
        _start = _isLocal ? _transform.localPosition : _transform.position;
        _time = 0f;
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
        // Setting time to the duration makes IsFinished true; an already finished action is left
        // alone, even with forceEnd.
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

            // t is clamped to 1 on the last step so the transform lands exactly on the end point;
            // with a zero duration this branch is never entered.
            float t = _time < _duration ? _time / _duration : 1f;
            float u = 1f - t;
            // Bernstein weights of the quadratic curve.
            float b0 = u * u;
            float b1 = 2 * u * t;
            float b2 = t * t;
            // Example at t = 0.5: weights 0.25, 0.5 and 0.25, so the point is a quarter start,
            // half control and a quarter end; the control point bends the path but is not passed
            // through.
            float x = b0 * _start.x + b1 * _control.x + b2 * _end.x;
            float y = b0 * _start.y + b1 * _control.y + b2 * _end.y;
            float z = b0 * _start.z + b1 * _control.z + b2 * _end.z;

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
