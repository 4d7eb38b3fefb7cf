/*
 * Fills the target and score texts from Construct. On Next, it reports through OnCloseButtonClick
 * and hides the popup. It then runs the stored callback, if any, and loads the main game scene
 * from the interstitial's close callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinPopup : PopupBehaviour
{
    [SerializeField]
    private Text _targetText;

    [SerializeField]
    private Text _scoreText;

    private System.Action _callback;

    protected override string Name { get { return "WinPopup"; } }

    public void Construct(int target, int score, System.Action callback)
    {
        _targetText.text = Helper.ToScoreString(target);
        _scoreText.text = Helper.ToScoreString(score);
        _callback = callback;
    }

    /// <summary>
    /// The next level starts from the saved game once the interstitial has closed.
    /// </summary>
    public void Next()
    {
        OnCloseButtonClick("Next", SoundID.Next);

        // The callback runs only after the hide completes and before the interstitial is
        // requested.
        Hide(() =>
        {
            if (_callback != null)
                _callback();

            Manager.Instance.ShowInterstitial(() =>
            {
                SceneManager.LoadScene(Constants.MainGame);
            });
        });
    }
}
