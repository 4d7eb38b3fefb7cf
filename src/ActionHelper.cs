using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions on their target frame by frame. A new action replaces those running on the target
/// unless it is played beside them.
/// </summary>
public static class ActionHelper
{
    /// <summary>
    /// target is a GameObject or a Transform. The callback is called when the action ends, not when
    /// it is stopped.
    /// </summary>
    public static void PlayAction(object target, BaseAction action, Action callback = null, bool isParallel = false)
    {
        GameObject gameObject = (target is Transform transform) ? transform.gameObject : (GameObject)target;
        ActionRunner runner = gameObject.GetComponent<ActionRunner>();

        if (runner == null)
            runner = gameObject.AddComponent<ActionRunner>();
        else if (!isParallel)
            runner.StopAll(false);

        runner.Add(action, callback);
        action.Play(gameObject);
    }

    public static void StopAction(GameObject target, bool forceEnd)
    {
        ActionRunner runner = target.GetComponent<ActionRunner>();

        if (runner != null)
            runner.StopAll(forceEnd);
    }
}

/// <summary>
/// The component that ActionHelper puts on a target to update its actions.
/// </summary>
public class ActionRunner : MonoBehaviour
{
    private class Entry
    {
        public BaseAction Action;
        public Action Callback;
    }

    private List<Entry> _entries = new List<Entry>();

    public void Add(BaseAction action, Action callback)
    {
        _entries.Add(new Entry { Action = action, Callback = callback });
    }

    public void StopAll(bool forceEnd)
    {
        Entry[] entries = _entries.ToArray();
        _entries.Clear();

        foreach (Entry entry in entries)
            entry.Action.Stop(forceEnd);
    }

    private void Update()
    {
        foreach (Entry entry in _entries.ToArray())
        {
            if (!_entries.Contains(entry))
                continue;

            if (entry.Action.Update(Time.deltaTime))
            {
                _entries.Remove(entry);

                if (entry.Callback != null)
                    entry.Callback();
            }
        }
    }
}
