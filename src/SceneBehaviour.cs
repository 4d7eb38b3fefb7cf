/*
 * Base class for scenes. On Awake it finds a raycast blocker used to switch UI interaction on and
 * off, and on Start it logs the screen name. A double tap in the 200 by 200 top-left corner opens
 * a debug panel. The panel calls the subclass's public DoGUI method by reflection and adds a Close
 * button.
 */
using UnityEngine;

public class SceneBehaviour : MonoBehaviour
{
    protected virtual string Name { get { return "Scene"; } }

    private IgnoreRaycast _ignoreRaycast;

    private double _lastTime;
    private bool _showDebug;

    protected virtual void Awake()
    {
        _ignoreRaycast = FindObjectOfType<IgnoreRaycast>();
    }
    
    protected virtual void Start()
    {
        Manager.Instance.LogScreen(Name);
    }

    /// <summary>
    /// Does nothing when no IgnoreRaycast object was found in Awake.
    /// </summary>
    protected virtual void SetUIEnabled(bool enabled)
    {
        if (_ignoreRaycast != null)
        {
            _ignoreRaycast.interactable = enabled;
        }
    }
    
    protected void OnButtonClick(string name, SoundID soundID)
    {
        SoundManager.PlaySound(soundID);

        Manager.Instance.LogEvent(Name, "Click", name);
    }

    private void OnGUI()
    {
        if (!_showDebug)
        {
            if (GUI.Button(new Rect(0, 0, 200, 200), System.String.Empty, GUIStyle.none))
            {
                double time = System.DateTime.Now.TimeOfDay.TotalSeconds;

                // Two presses within 0.35 seconds count as a double tap, for example at 10.0 and
                // 10.2. Resetting the stored time makes a third press start a new pair.
                if (time - _lastTime < 0.35)
                {
                    _lastTime = 0;

                    _showDebug = !_showDebug;
                }
                else
                {
                    _lastTime = time;
                }
            } 
        }
        else
        {
            // Drawn from the frame after the one that opens it, so each event's layout pass sees
            // the same controls as the event.
            GUILayout.BeginArea(
                    new Rect(10, 10, Screen.width, Screen.height));

            GUILayout.BeginHorizontal();

            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal();

            GUILayout.BeginVertical();

            // GetMethod finds only a public DoGUI, and the lookup runs on every OnGUI call.
            var method = GetType().GetMethod("DoGUI");
            method.Invoke(this, null);

            GUILayout.EndVertical();

            // The flexible spaces push the DoGUI content and the Close row to the left.
            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Close"))
            {
                _showDebug = false;
            }

            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();

            GUILayout.EndVertical();

            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();

            GUILayout.EndArea();
        }
    }
}
