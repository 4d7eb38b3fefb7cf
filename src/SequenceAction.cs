using UnityEngine;

/// <summary>
/// Plays its actions one after another on the same target.
/// </summary>
public class SequenceAction : BaseAction
{
    private BaseAction[] _actions;
    private int _index;
    private GameObject _target;

    public SequenceAction(BaseAction[] actions)
    {
        _actions = actions;
    }

    public static SequenceAction Create(params BaseAction[] actions)
    {
        return new SequenceAction(actions);
    }

    public override void Play(GameObject target)
    {
        _target = target;
        _index = 0;

        if (_actions.Length > 0)
        {
            _actions[0].Play(target);
            Next();
        }
    }

    // Moves past every finished action, playing the one after it.
    private void Next()
    {
        while (_index < _actions.Length && _actions[_index].IsFinished())
        {
            _index++;

            if (_index < _actions.Length)
                _actions[_index].Play(_target);
        }
    }

    /// <summary>
    /// Undoes the played actions, the last first.
    /// </summary>
    public override void Reset()
    {
        for (int i = System.Math.Min(_index, _actions.Length - 1); i >= 0; i--)
            _actions[i].Reset();
    }

    /// <summary>
    /// With forceEnd the actions not yet played are played and ended at once.
    /// </summary>
    public override void Stop(bool forceEnd = false)
    {
        if (_index >= _actions.Length)
            return;

        _actions[_index].Stop(forceEnd);

        for (int i = _index + 1; i < _actions.Length && forceEnd; i++)
        {
            _actions[i].Play(_target);
            _actions[i].Stop(true);
        }

        _index = _actions.Length;
    }

    public override bool IsFinished()
    {
        return _index >= _actions.Length;
    }

    public override bool Update(float deltaTime)
    {
        if (_index < _actions.Length)
        {
            _actions[_index].Update(deltaTime);
            Next();
        }

        return IsFinished();
    }
}
