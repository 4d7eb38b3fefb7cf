/*
 * Forwards pointer presses and releases on this object to the shared Manager's button-down and
 * button-up handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        Singleton<Manager>.Instance.OnButtonDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Singleton<Manager>.Instance.OnButtonUp();
    }
}
