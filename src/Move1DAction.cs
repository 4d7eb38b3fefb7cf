/*
 * Animates one axis of a GameObject's world or local position over a duration by driving a
 * LerpHelper<float>. The constructor and the static factories fix the axis, end value, relative
 * flag, space, easer and direction; the To and By variants differ only in isRelative, and the
 * Local variants only in isLocal. Play must run first: it caches the target's transform and reads
 * the chosen coordinate into the helper's Start. Each Update then advances the helper and writes
 * its value into that one coordinate, while Reset and a forced Stop write back Start or End.
 */
using UnityEngine;

public class Move1DAction : BaseAction
{
    /// <summary>
    /// Selects which of X, Y or Z is read and written; the other two coordinates are left as they
    /// are.
    /// </summary>
    private readonly ComponentType _componentType;
    /// <summary>
    /// True means localPosition is used, false means world position.
    /// </summary>
    private readonly bool _isLocal;
    /// <summary>
    /// Assigned only in Play; Reset, Update and a forcing Stop dereference it, so they need Play to
    /// have run first.
    /// </summary>
    private Transform _transform;
    private readonly LerpHelper<float> _helper = new LerpHelper<float>();

    public Move1DAction(ComponentType componentType, float end, bool isRelative, bool isLocal, float duration,
        Easer easer, LerpDirection direction)
    {
        _componentType = componentType;
        // Start is not known yet; Play fills it from the target's current coordinate.
        _helper.Construct(end, isRelative, duration, easer, direction);
        _isLocal = isLocal;
    }

    /// <summary>
    /// Shared by every named factory; easer defaults to null and direction to Forward, and both are
    /// passed to the helper unchanged.
    /// </summary>
    public static Move1DAction Create(ComponentType componentType, float end, bool isRelative, bool isLocal,
        float duration,
        Easer easer = null, LerpDirection direction = LerpDirection.Forward)
    {
        return new Move1DAction(componentType, end, isRelative, isLocal, duration, easer, direction);
    }

    /// <summary>
    /// The To factories pass isRelative false and isLocal false.
    /// </summary>
    public static Move1DAction MoveXTo(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.X, end, false, false, duration, easer, direction);
    }

    public static Move1DAction MoveYTo(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.Y, end, false, false, duration, easer, direction);
    }

    public static Move1DAction MoveZTo(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.Z, end, false, false, duration, easer, direction);
    }

    /// <summary>
    /// The By factories pass isRelative true; how end combines with Start is up to the helper.
    /// </summary>
    public static Move1DAction MoveXBy(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.X, end, true, false, duration, easer, direction);
    }

    public static Move1DAction MoveYBy(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.Y, end, true, false, duration, easer, direction);
    }

    public static Move1DAction MoveZBy(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.Z, end, true, false, duration, easer, direction);
    }

    /// <summary>
    /// The Local factories pass isLocal true, so reads and writes go through localPosition.
    /// </summary>
    public static Move1DAction LocalMoveXTo(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.X, end, false, true, duration, easer, direction);
    }

    public static Move1DAction LocalMoveYTo(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.Y, end, false, true, duration, easer, direction);
    }

    public static Move1DAction LocalMoveZTo(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.Z, end, false, true, duration, easer, direction);
    }

    public static Move1DAction LocalMoveXBy(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.X, end, true, true, duration, easer, direction);
    }

    public static Move1DAction LocalMoveYBy(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.Y, end, true, true, duration, easer, direction);
    }

    public static Move1DAction LocalMoveZBy(float end, float duration, Easer easer = null,
        LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.Z, end, true, true, duration, easer, direction);
    }

    public override void Play(GameObject target)
    {
        // Start is captured at Play time, not at construction, so replaying the action begins from
        // wherever the object is at that moment.
        _transform = target.transform;
        if (_isLocal)
        {
            if (_componentType == ComponentType.X)
                _helper.Start = _transform.localPosition.x;
            else if (_componentType == ComponentType.Y)
                _helper.Start = _transform.localPosition.y;
            else if (_componentType == ComponentType.Z)
                _helper.Start = _transform.localPosition.z;
        }
        else
        {
            if (_componentType == ComponentType.X)
                _helper.Start = _transform.position.x;
            else if (_componentType == ComponentType.Y)
                _helper.Start = _transform.position.y;
            else if (_componentType == ComponentType.Z)
                _helper.Start = _transform.position.z;
        }

        // Called only after Start is set, so the helper begins from the captured value.
        _helper.Play();
    }

    /// <summary>
    /// Puts the animated coordinate back to the Start captured by the last Play; it does not stop
    /// the helper.
    /// </summary>
    public override void Reset()
    {
        if (_isLocal)
        {
            // Vector3 is a struct, so the position is copied, edited and assigned back; setting a
            // component on the property directly would not compile.
            Vector3 pos = _transform.localPosition;
            if (_componentType == ComponentType.X)
                pos.x = _helper.Start;
            else if (_componentType == ComponentType.Y)
                pos.y = _helper.Start;
            else if (_componentType == ComponentType.Z)
                pos.z = _helper.Start;
            _transform.localPosition = pos;
        }
        else
        {
            Vector3 pos = _transform.position;
            if (_componentType == ComponentType.X)
                pos.x = _helper.Start;
            else if (_componentType == ComponentType.Y)
                pos.y = _helper.Start;
            else if (_componentType == ComponentType.Z)
                pos.z = _helper.Start;
            _transform.position = pos;
        }
    }

    /// <summary>
    /// Does nothing once the helper has finished, so a forced Stop after completion leaves the
    /// position untouched.
    /// </summary>
    public override void Stop(bool forceEnd = false)
    {
        if (!_helper.IsFinished())
        {
            _helper.Stop();
            // Without forceEnd the object stays wherever the last Update left it; with it, the
            // coordinate jumps to End.
            if (forceEnd)
            {
                if (_isLocal)
                {
                    Vector3 pos = _transform.localPosition;
                    if (_componentType == ComponentType.X)
                        pos.x = _helper.End;
                    else if (_componentType == ComponentType.Y)
                        pos.y = _helper.End;
                    else if (_componentType == ComponentType.Z)
                        pos.z = _helper.End;
                    _transform.localPosition = pos;
                }
                else
                {
                    Vector3 pos = _transform.position;
                    if (_componentType == ComponentType.X)
                        pos.x = _helper.End;
                    else if (_componentType == ComponentType.Y)
                        pos.y = _helper.End;
                    else if (_componentType == ComponentType.Z)
                        pos.z = _helper.End;
                    _transform.position = pos;
                }
            }
        }
    }

    public override bool IsFinished()
    {
        return _helper.IsFinished();
    }

    /// <summary>
    /// Returns true once the helper reports finished, false while it is still running.
    /// </summary>
    public override bool Update(float deltaTime)
    {
        if (!_helper.IsFinished())
        {
            // Update based on selected type
            if (_isLocal)
            {
                // The full position is read again each frame, so changes to the other two axes
                // made elsewhere survive. Example: axis X, position (1, 5, 0), helper returns 3,
                // giving (3, 5, 0).
                Vector3 pos = _transform.localPosition;
                if (_componentType == ComponentType.X)
                    pos.x = _helper.Update(deltaTime);
                else if (_componentType == ComponentType.Y)
                    pos.y = _helper.Update(deltaTime);
                else if (_componentType == ComponentType.Z)
                    pos.z = _helper.Update(deltaTime);
                _transform.localPosition = pos;
            }
            else
            {
                Vector3 pos = _transform.position;
                if (_componentType == ComponentType.X)
                    pos.x = _helper.Update(deltaTime);
                else if (_componentType == ComponentType.Y)
                    pos.y = _helper.Update(deltaTime);
                else if (_componentType == ComponentType.Z)
                    pos.z = _helper.Update(deltaTime);
                _transform.position = pos;
            }
        }

        // Checked after stepping, so the frame that completes the lerp already returns true.
        return _helper.IsFinished();
    }
}
