/*
 * Calls a callback a set number of times and passes it the call index. The first call happens at
 * once in Play. Each later call comes after a gap that is multiplied by the smooth factor each
 * time, so a factor below 1 speeds the calls up. For example, with step 1, smooth 0.5 and count 4,
 * calls 0 to 3 fire at times 0, 1, 1.5 and 1.75. Stop can fire all the remaining calls at once.
 */
using System;
using UnityEngine;

public class DelayCallFuncAction : BaseAction
{
    private float _step;
    private float _smooth;
    private int _repeat;
    private Action<int> _callback;

    private float _currentStep = 0f;
    private float _currentDelay = 0f;
    private float _time = 0f;
    private int _count = 0;

    public DelayCallFuncAction(float step, float smooth, int count, Action<int> callback)
    {
        _step = step;
        _smooth = smooth;
        _repeat = count;
        _callback = callback;
    }

    public static DelayCallFuncAction Create(float step, float smooth, int count, Action<int> callback)
    {
        return new DelayCallFuncAction(step, smooth, count, callback);
    }

    public override void Play(GameObject target)
    {
        _currentStep = _step;
        _currentDelay = _currentStep;
        _time = 0f;
        _count = 0;

        if (_callback != null)
        {
            _callback(_count);
        }

        // The immediate call counts toward the repeat total. Play makes it even when count is 0 or
        // less.
        _count++;
    }

    public override void Stop(bool forceEnd = false)
    {
        // Stop marks the action finished. With forceEnd it first fires every index that has not
        // run yet, in order and synchronously.
        var count = _count;
        _count = _repeat;

        if (forceEnd && _callback != null)
        {
            for (int i = count; i < _repeat; i++)
            {
                _callback(i);
            }
        }
    }

    public override bool IsFinished()
    {
        return _count >= _repeat;
    }

    public override bool Update(float deltaTime)
    {
        if(_count < _repeat)
        {
            _time += deltaTime;

            // Only one callback can fire per Update, even if a long frame passes several delays.
            if(_time >= _currentDelay)
            {
                if (_callback != null)
                {
                    _callback(_count);
                }

                _currentStep *= _smooth;
                _currentDelay += _currentStep;
                _count++;
            }
        }

        return _count >= _repeat;
    }
}
