/*
 * Base class for popups. On start, the object fades in and the popup transform grows with a brief
 * overshoot. When hidden, it fades out and then destroys itself. A click on the object calls
 * OnClose, which subclasses override to choose the response. The button helpers play sounds and
 * log the click under the popup's Name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PopupBehaviour : MonoBehaviour, IPointerClickHandler
{
    private static readonly Vector3 MinScale = new Vector3(0.5f, 0.5f, 0.5f);
    private static readonly Vector3 MaxScale = new Vector3(1.1f, 1.1f, 1.1f);
    /// <summary>
    /// The fade-in stops at partial opacity, 200 out of 255.
    /// </summary>
    private static readonly float EndOpacity = 200f / 255f;
    private static readonly float Duration = 0.1f;

    protected virtual string Name { get { return "Popup"; } }

    public Transform popup;
    
    protected virtual void Start()
    {
        ActionHelper.PlayAction(gameObject, FadeAction.FadeTo(EndOpacity, Duration, null,
            LerpDirection.Forward));
        popup.localScale = MinScale;
        // The grow to 1.1 takes 70% of the duration and the settle back to 1 takes the rest: 0.07
        // then 0.03.
        var scale1 = ScaleAction.ScaleTo(MaxScale, Duration * 0.7f, null, LerpDirection.Forward);
        var scale2 = ScaleAction.ScaleTo(Vector3.one, Duration * 0.3f, null, LerpDirection.Forward);
        var sequence = SequenceAction.Create(scale1, scale2);
        
        ActionHelper.PlayAction(popup, sequence, OnDidShow);
    }

    protected void Hide(System.Action callback = null)
    {
        Helper.Hide(popup);

        ActionHelper.PlayAction(gameObject, FadeAction.FadeOut(Duration, null,
            LerpDirection.Forward), () =>
            {
                // Once the fade-out ends, the callback runs before the object is destroyed.
                if (callback != null)
                    callback();

                Destroy(gameObject);
            });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClose();
    }

    protected virtual void OnDidShow()
    {
        SoundManager.PlaySound(SoundID.Appear);
    }

    protected virtual void OnClose()
    {
    }

    protected void OnButtonClick(string name, SoundID soundID)
    {
        SoundManager.PlaySound(soundID);

        Manager.Instance.LogEvent(Name, "Click", name);
    }

    protected void OnCloseButtonClick(string name, SoundID soundID)
    {
        SoundManager.PlaySound(soundID);

        SoundManager.PlaySound(SoundID.Disappear);

        Manager.Instance.LogEvent(Name, "Click", name);
    }
}
