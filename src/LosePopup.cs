/*
 * Popup shown on a loss with the level target and the score reached, both formatted by Helper.
 * Video hands off to the stored callback, while Replay and Menu close the popup through the base
 * class and then go to MainGame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LosePopup : PopupBehaviour
{
    [SerializeField]
    private Text _targetText;

    [SerializeField]
    private Text _scoreText;

    [SerializeField]
    private GameObject _videoButton;

    private System.Action _videoCallback;

    protected override string Name { get { return "LosePopup"; } }

    /// <summary>
    /// The Video button shows only while this is set.
    /// </summary>
    public System.Action VideoCallback
    {
        get { return _videoCallback; }
        set
        {
            _videoCallback = value;
            // Ties the button to the callback, so a Construct with null hides it.
            _videoButton.SetActive(value != null);
        }
    }

    public void Construct(int target, int score, System.Action videoCallback)
    {
        _targetText.text = Helper.ToScoreString(target);
        _scoreText.text = Helper.ToScoreString(score);
        VideoCallback = videoCallback;
    }

    public void Video()
    {
        OnButtonClick("Video", SoundID.Next);

        // Guards a null callback, the case in which the button is hidden.
        if (_videoCallback != null)
            _videoCallback();
    }

    public void Replay()
    {
        OnCloseButtonClick("Replay", SoundID.Next);
        MainGame.Replay();
    }

    public void Menu()
    {
        OnCloseButtonClick("Menu", SoundID.Next);
        MainGame.Menu();
    }
}
