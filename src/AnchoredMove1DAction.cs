/*
 * Tweens one axis, X or Y, of a UI element's RectTransform anchoredPosition over time, and hands
 * the timing and easing to a LerpHelper<float>. Play reads the chosen axis as the helper's start
 * value and starts it. Each Update writes the helper's value back into that axis only, so the
 * other axis is left alone. Stop with forceEnd writes the end value and Reset writes the start
 * value to the same axis. Play must run first, because Reset, Stop and Update all use the
 * RectTransform it caches.
 */
using UnityEngine;

public class AnchoredMove1DAction : BaseAction
{
    private ComponentType _componentType;
    private LerpHelper<float> _helper = new LerpHelper<float>();
    private RectTransform _rectTransform;

    public AnchoredMove1DAction(ComponentType componentType, float end, bool isRelative, float duration, Easer easer, LerpDirection direction)
    {
        _componentType = componentType;

        // The start value is not known yet, so it stays unset here until Play reads it from the
        // target.
        _helper.Construct(end, isRelative, duration, easer, direction);
    }

    public static AnchoredMove1DAction Create(ComponentType componentType, float end, bool isRelative, float duration, Easer easer = null, LerpDirection direction = LerpDirection.Forward)
    {
        return new AnchoredMove1DAction(componentType, end, isRelative, duration, easer, direction);
    }

    /// <summary>
    /// Move the component from the current AnchoredPosition to the destination AnchoredPosition of the rectTransform
    /// </summary>
    public static AnchoredMove1DAction MoveXTo(float end, float duration, Easer easer = null, LerpDirection direction = LerpDirection.Forward)
    {
        // Passes isRelative as false, so end is an absolute anchored coordinate.
        return Create(ComponentType.X, end, false, duration, easer, direction);
    }

    /// <summary>
    /// Move the component from the current AnchoredPosition to the destination AnchoredPosition of the rectTransform
    /// </summary>
    public static AnchoredMove1DAction MoveYTo(float end, float duration, Easer easer = null, LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.Y, end, false, duration, easer, direction);
    }

    /// <summary>
    /// Move the component for a distance per the current AnchoredPosition of the rectTransform
    /// </summary>
    public static AnchoredMove1DAction MoveXBy(float end, float duration, Easer easer = null, LerpDirection direction = LerpDirection.Forward)
    {
        // Passes isRelative as true, so the helper is told that end is a distance from the start
        // captured in Play rather than a target coordinate.
        return Create(ComponentType.X, end, true, duration, easer, direction);
    }

    /// <summary>
    /// Move the component for a distance per the current AnchoredPosition of the rectTransform
    /// </summary>
    public static AnchoredMove1DAction MoveYBy(float end, float duration, Easer easer = null, LerpDirection direction = LerpDirection.Forward)
    {
        return Create(ComponentType.Y, end, true, duration, easer, direction);
    }

    public override void Play(GameObject target)
    {
        // Non-UI objects have no RectTransform, so this lookup is null for them and the else
        // branch warns and stops the helper instead of playing it.
        _rectTransform = target.GetComponent<RectTransform>();
        if (_rectTransform != null)
        {
            if (_componentType == ComponentType.X)
            {
                _helper.Start = _rectTransform.anchoredPosition.x;
            }
            else if (_componentType == ComponentType.Y)
            {
                _helper.Start = _rectTransform.anchoredPosition.y;
            }
            _helper.Play();
        }
        else
        {
            Debug.LogWarning("RectTransform required!");
            _helper.Stop();
        }
    }

    public override void Reset()
    {
        // anchoredPosition returns a Vector2 copy, so the axis is changed on a local and then
        // assigned back as a whole.
        var v = _rectTransform.anchoredPosition;

        if (_componentType == ComponentType.X)
        {
            v.x = _helper.Start;
        }
        else if (_componentType == ComponentType.Y)
        {
            v.y = _helper.Start;
        }

        _rectTransform.anchoredPosition = v;
    }

    public override void Stop(bool forceEnd = false)
    {
        // An action that has already finished is left where it is.
        if (!_helper.IsFinished())
        {
            _helper.Stop();

            // Without forceEnd the element stays wherever the last Update left it. With forceEnd
            // it snaps to the helper's end value.
            if (forceEnd)
            {
                var v = _rectTransform.anchoredPosition;

                if (_componentType == ComponentType.X)
                {
                    v.x = _helper.End;
                }
                else if (_componentType == ComponentType.Y)
                {
                    v.y = _helper.End;
                }

                _rectTransform.anchoredPosition = v;
            }
        }
    }

    public override bool IsFinished()
    {
        return _helper.IsFinished();
    }

    public override bool Update(float deltaTime)
    {
        if (!_helper.IsFinished())
        {
            var v = _rectTransform.anchoredPosition;

            if (_componentType == ComponentType.X)
            {
                // The helper advances its own clock by deltaTime and returns the eased value for
                // that moment.
                v.x = _helper.Update(deltaTime);
            }
            else if (_componentType == ComponentType.Y)
            {
                v.y = _helper.Update(deltaTime);
            }

            _rectTransform.anchoredPosition = v;
        }

        // Reports completion after this step, so the caller can tell on the same frame that the
        // tween has ended.
        return _helper.IsFinished();
    }
}
