using UnityEngine;

/// <summary>
/// Resume, or a tap on the backdrop, hides the popup and then resumes the game.
/// </summary>
public class PausePopup : PopupBehaviour
{
    protected override string Name { get { return "PausePopup"; } }

    public void Resume()
    {
        OnCloseButtonClick("Resume", SoundID.Next);

        Hide(() =>
        {
            MainGame mainGame = FindObjectOfType<MainGame>();

            if (mainGame != null)
                mainGame.Resume();
        });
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

    protected override void OnClose()
    {
        Resume();
    }
}
