/*
 * Shows a message in a popup; confirming it, by the Ok button or a click on the popup, plays a
 * sound, hides the popup, then runs the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBehaviour : PopupBehaviour
{
    [SerializeField]
    private Text _messageText;

    private System.Action _callback;

    public void Construct(string message, System.Action callback = null)
    {
        _messageText.text = message;
        _callback = callback;
    }

    public void Ok()
    {
        SoundManager.PlaySound(SoundID.Next);

        Hide(_callback);
    }

    protected override void OnClose()
    {
        Ok();
    }
}
