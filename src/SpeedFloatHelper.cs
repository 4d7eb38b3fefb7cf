using UnityEngine;

/// <summary>
/// Moves a value from a start towards a target at a speed that grows by the acceleration each
/// second. The signs of speed and acceleration give the direction. Finished until Construct.
/// </summary>
public class SpeedFloatHelper
{
    private float _value;
    private float _speed;
    private float _accelerate;
    private float _target;
    private bool _isFinished = true;

    public bool Finished => _isFinished;

    public float Target => _target;

    public void Construct(float start, float speed, float accelerate, float target)
    {
        _value = start;
        _speed = speed;
        _accelerate = accelerate;
        _target = target;
        _isFinished = (speed > 0) ? (start >= target) : (start <= target);

        if (_isFinished)
            _value = target;
    }

    /// <summary>
    /// Advances by one frame and returns the value; the last step lands on the target.
    /// </summary>
    public float Update()
    {
        if (!_isFinished)
        {
            float deltaTime = Time.deltaTime;
            _speed += _accelerate * deltaTime;
            _value += _speed * deltaTime;

            if ((_speed > 0) ? (_value >= _target) : (_value <= _target))
            {
                _value = _target;
                _isFinished = true;
            }
        }

        return _value;
    }
}
