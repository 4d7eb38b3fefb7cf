/*
 * _current holds the one listener that claimed the latest press. Moves reach it only while the
 * button is held and the world point has changed. If OnTouchMoved returns false, _current is
 * dropped and that listener gets no release. Removing a listener also clears it as _current, and a
 * frame with no main camera reads no input.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the mouse or the first touch into world-point touches. A press goes to the listeners by
/// priority, highest first, until one takes it; that one gets the moves and the release.
/// </summary>
public class TouchManager : Singleton<TouchManager>
{
    private class Entry
    {
        public ITouchEventListener Listener;
        public int Priority;
    }

    private List<Entry> _entries = new List<Entry>();

    private ITouchEventListener _current;

    private Vector3 _lastPosition;

    public void AddEventListener(ITouchEventListener listener, int priority)
    {
        // Removing first makes a repeat add move the listener to its new priority instead of
        // listing it twice.
        RemoveEventListener(listener);

        int index = 0;
        // Equal priorities stay in the order they were added: with priorities 5 and 3 listed and a
        // new 3, the loop passes both and inserts at index 2.
        while (index < _entries.Count && _entries[index].Priority >= priority)
            index++;

        _entries.Insert(index, new Entry { Listener = listener, Priority = priority });
    }

    public void RemoveEventListener(ITouchEventListener listener)
    {
        _entries.RemoveAll(entry => entry.Listener == listener);

        if (_current == listener)
            _current = null;
    }

    public static void SafeRemoveEventListener(ITouchEventListener listener)
    {
        if (_instance != null)
            _instance.RemoveEventListener(listener);
    }

    private void Update()
    {
        Camera camera = Camera.main;

        if (camera == null)
            return;

        Vector3 position = camera.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            _current = null;
            _lastPosition = position;

            // This iterates over a copy, so a listener may add or remove listeners inside
            // OnTouchPressed.
            foreach (Entry entry in _entries.ToArray())
            {
                if (entry.Listener.OnTouchPressed(position))
                {
                    _current = entry.Listener;
                    break;
                }
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if ((_current != null) && (position != _lastPosition))
            {
                _lastPosition = position;

                if (!_current.OnTouchMoved(position))
                    _current = null;
            }
        }

        if (Input.GetMouseButtonUp(0) && (_current != null))
        {
            ITouchEventListener listener = _current;
            // Clearing first means _current is already null while OnTouchReleased runs.
            _current = null;
            listener.OnTouchReleased(position);
        }
    }
}
