using UnityEngine;

/// <summary>
/// A timed change played on a target, one Update a frame until it reports finished.
/// </summary>
public abstract class BaseAction
{
    public abstract void Play(GameObject target);

    /// <summary>
    /// Puts the target back as it was at Play. Actions without a state to restore keep this.
    /// </summary>
    public virtual void Reset()
    {
    }

    public abstract void Stop(bool forceEnd = false);

    public abstract bool IsFinished();

    /// <summary>
    /// Returns true once the action is finished.
    /// </summary>
    public abstract bool Update(float deltaTime);
}
