/*
 * Composite action that drives several actions on one target at once, forwarding Play, Reset and
 * Stop to each child in array order.
 */
using UnityEngine;

/// <summary>
/// Plays its actions together on the same target; finished when all are.
/// </summary>
public class ParallelAction : BaseAction
{
    private BaseAction[] _actions;

    public ParallelAction(BaseAction[] actions)
    {
        _actions = actions;
    }

    public static ParallelAction ParallelAll(BaseAction[] actions)
    {
        return new ParallelAction(actions);
    }

    public override void Play(GameObject target)
    {
        for (int i = 0; i < _actions.Length; i++)
            _actions[i].Play(target);
    }

    public override void Reset()
    {
        for (int i = 0; i < _actions.Length; i++)
            _actions[i].Reset();
    }

    public override void Stop(bool forceEnd = false)
    {
        for (int i = 0; i < _actions.Length; i++)
            _actions[i].Stop(forceEnd);
    }

    public override bool IsFinished()
    {
        for (int i = 0; i < _actions.Length; i++)
        {
            if (!_actions[i].IsFinished())
                return false;
        }

        return true;
    }

    public override bool Update(float deltaTime)
    {
        for (int i = 0; i < _actions.Length; i++)
        {
            // Finished children are skipped, so each stops receiving time once done while the rest
            // keep going.
            if (!_actions[i].IsFinished())
                _actions[i].Update(deltaTime);
        }

        // True only once every child reports finished; an empty array counts as finished at once.
        return IsFinished();
    }
}
