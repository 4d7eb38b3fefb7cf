/*
 * Moves a target's transform by a fixed offset over a set duration and adds a number of parabolic
 * hops on the y axis. Play stores the transform and its start position, so it must run before
 * Update, Reset or Stop, which all write through that stored transform. Reset returns the object
 * to where Play found it.
 */
using UnityEngine;

public class JumpAction : BaseAction
{
    Vector3 _start;
    Vector3 _delta;
    float _height;
    int _jumpCount;
    bool _isLocal;
    float _duration;
    float _time;
    Transform _transform;

    public JumpAction(Vector3 delta, float height, int jumpCount, bool isLocal, float duration)
    {
        _delta = delta;
        _height = height;
        _jumpCount = jumpCount;
        _isLocal = isLocal;
        _duration = duration;
    }

    public static JumpAction Create(Vector3 delta, float height, int jumpCount, bool isLocal, float duration)
    {
        return new JumpAction(delta, height, jumpCount, isLocal, duration);
    }

    public override void Play(GameObject target)
    {
        _transform = target.transform;
        // The start is read in the same space, local or world, that Update, Stop and Reset later
        // write.
        _start = _isLocal ? _transform.localPosition : _transform.position;
        _time = 0.0f;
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
        // Without forceEnd the object stays where it is and only the clock is marked finished;
        // with it, the object snaps to start plus delta.
        if (_time < _duration)
        {
            _time = _duration;

            if (forceEnd)
            {
                if (_isLocal)
                {
                    _transform.localPosition = _start + _delta;
                }
                else
                {
                    _transform.position = _start + _delta;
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

            // Clamping to 1 makes a frame that overshoots the duration land exactly on start plus
            // delta. localFactor is the progress inside the current hop: with jumpCount 2, factor
            // 0.25 gives 0.5, and factor 1 gives 2 % 1 = 0, so the last hop ends on the ground.
            float factor = _time < _duration ? (_time / _duration) : 1.0f;
            float localFactor = (factor * _jumpCount) % 1.0f;

            float x = _start.x + _delta.x * factor;
            // 4·l·(1 − l) is 0 at both ends of a hop and 1 at l = 0.5, so each hop rises _height
            // above the straight path at its middle.
            float y = _start.y + _delta.y * factor + _height * 4.0f * localFactor * (1.0f - localFactor);
            float z = _start.z + _delta.z * factor;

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
