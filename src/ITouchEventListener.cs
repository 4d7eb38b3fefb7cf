using UnityEngine;

/// <summary>
/// Receives touches at world points. The listener that takes a press gets its moves and release.
/// </summary>
public interface ITouchEventListener
{
    bool OnTouchPressed(Vector3 position);

    bool OnTouchMoved(Vector3 position);

    void OnTouchReleased(Vector3 position);
}
