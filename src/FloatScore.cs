using System;
using UnityEngine;

/// <summary>
/// A score that floats up from where it was made and fades, then calls back and goes.
/// </summary>
public class FloatScore : MonoBehaviour
{
    private static readonly float Distance = 1.0f;
    private static readonly float Duration = 0.8f;

    [SerializeField]
    private NumberMesh _number = null;

    public void Construct(int score, Action callback)
    {
        _number.Number = score;

        BaseAction action = ParallelAction.ParallelAll(new BaseAction[] { Move1DAction.MoveYBy(Distance, Duration), FadeAction.FadeOut(Duration) });
        ActionHelper.PlayAction(gameObject, action, delegate ()
        {
            if (callback != null)
                callback();

            Destroy(gameObject);
        });
    }
}
