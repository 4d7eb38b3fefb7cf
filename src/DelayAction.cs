using UnityEngine;

/// <summary>
/// Does nothing for a while; used to space the steps of a sequence.
/// </summary>
public class DelayAction : BaseAction
{
    private float _duration;
    private float _time;

    public DelayAction(float duration)
    {
        _duration = duration;
    }

    public static DelayAction Create(float duration)
    {
        return new DelayAction(duration);
    }

    public override void Play(GameObject target)
    {
        _time = 0.0f;
    }

    public override void Stop(bool forceEnd = false)
    {
        _time = _duration;
    }

    public override bool IsFinished()
    {
        return _time >= _duration;
    }

    public override bool Update(float deltaTime)
    {
        _time += deltaTime;
        return _time >= _duration;
    }
}
