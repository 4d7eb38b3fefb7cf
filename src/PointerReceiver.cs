/*
 * Handles pointer down, up and click with empty bodies, so these events end at this object instead
 * of reaching handlers further up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerReceiver : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
