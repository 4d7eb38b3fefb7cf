/*
 * Action that animates a transform's local scale through a LerpHelper, which does the timing,
 * easing and direction. Play takes the current scale as the start, and Update writes each blended
 * value until the helper reports finished.
 */
using UnityEngine;

public class ScaleAction : BaseAction
{
    private readonly LerpHelper<Vector3> _helper = new LerpHelper<Vector3>();
    private Transform _transform;

    public ScaleAction(Vector3 end, bool isRelative, float duration, Easer easer, LerpDirection direction)
    {
        _helper.Construct(end, isRelative, duration, easer, direction);
    }

    /// <summary>
    /// Scales from the local scale at play time to end.
    /// </summary>
    public static ScaleAction ScaleTo(Vector3 end, float duration, Easer easer = null, LerpDirection direction = LerpDirection.Forward)
    {
        return new ScaleAction(end, false, duration, easer, direction);
    }

    public override void Play(GameObject target)
    {
        _transform = target.transform;
        _helper.Start = _transform.localScale;
        _helper.Play();
    }

    public override void Reset()
    {
        // Restores the scale captured by Play.
        _transform.localScale = _helper.Start;
    }

    public override void Stop(bool forceEnd = false)
    {
        if (!_helper.IsFinished())
        {
            _helper.Stop();

            if (forceEnd)
                _transform.localScale = _helper.End;
        }
    }

    public override bool IsFinished()
    {
        return _helper.IsFinished();
    }

    public override bool Update(float deltaTime)
    {
        // After finishing, the last written scale stays instead of being evaluated past the end.
        if (!_helper.IsFinished())
            _transform.localScale = _helper.Update(deltaTime);

        return _helper.IsFinished();
    }
}
