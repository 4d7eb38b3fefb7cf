using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's intro: its number and its target. It calls back when it has gone.
/// </summary>
public class Target : MonoBehaviour
{
    private static readonly float Duration = 1.5f;

    [SerializeField]
    private Text _levelText = null;

    [SerializeField]
    private Text _targetText = null;

    public void Construct(int level, int target, int score, Action callback)
    {
        _levelText.text = string.Format("Level {0}", level);
        _targetText.text = Helper.ToScoreString(target);

        ActionHelper.PlayAction(gameObject, DelayAction.Create(Duration), delegate ()
        {
            Destroy(gameObject);

            if (callback != null)
                callback();
        });
    }
}
