using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A yes or no question. Either answer hides the dialog, then calls HideCallback if set and the
/// callback with the answer.
/// </summary>
public class ConfirmBehaviour : PopupBehaviour
{
    [SerializeField]
    private Text _titleText;

    [SerializeField]
    private Text _messageText;

    private string _name = "Confirm";

    private System.Action<bool> _callback;

    public System.Action HideCallback { get; set; }

    protected override string Name { get { return _name; } }

    public void Construct(string name, string title, string message, System.Action<bool> callback = null)
    {
        _name = name;
        _titleText.text = title;
        _messageText.text = message;
        _callback = callback;
    }

    public void Yes()
    {
        Answer("Yes", true);
    }

    public void No()
    {
        Answer("No", false);
    }

    private void Answer(string name, bool yes)
    {
        OnCloseButtonClick(name, SoundID.Next);

        Hide(() =>
        {
            if (HideCallback != null)
                HideCallback();

            if (_callback != null)
                _callback(yes);
        });
    }
}
