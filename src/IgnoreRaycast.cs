/*
 * Canvas raycasts hit this element only while interactable is true; otherwise they pass through.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class IgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
{
    public bool interactable = true;

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return interactable;
    }
}
