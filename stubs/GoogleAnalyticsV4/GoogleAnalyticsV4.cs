// Stand-in for the Google Analytics plug-in (not the plug-in): the component prints what it logs.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogScreen(string title) => Engine.Print("analytics: screen " + title);

    public void LogEvent(string category, string action, string label, long value) =>
        Engine.Print(string.Format("analytics: event {0} / {1} / {2} / {3}", category, action, label, value));
}
