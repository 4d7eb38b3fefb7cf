/*
 * Shared utilities for spawning prefabs, measuring the camera, pushing colour or alpha down a
 * hierarchy, formatting scores, parsing and splitting digits. The two colour setters walk the tree
 * with TraverseComponentsInChildren, touching Renderer, TextMesh and Graphic components in turn
 * and keeping whichever channels they don't set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Helper
{
    public static GameObject Create(GameObject prefab, Transform parent, Vector3 position)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(prefab, parent);
        // The position is set in world space after Instantiate, so the parent's transform doesn't
        // offset the given point.
        gameObject.transform.position = position;
        return gameObject;
    }

    /// <summary>
    /// UI keeps the prefab's own anchored position under the new parent.
    /// </summary>
    public static GameObject CreateUI(GameObject prefab, Transform parent)
    {
        return UnityEngine.Object.Instantiate(prefab, parent);
    }

    /// <summary>
    /// The width of an orthographic camera's view in world units.
    /// </summary>
    public static float GetWidth(Camera camera)
    {
        // orthographicSize is half the view height; e.g. size 5 at aspect 0.5 gives 5 * 2 * 0.5 =
        // 5 units.
        return camera.orthographicSize * 2.0f * camera.aspect;
    }

    public static void Hide(Transform transform)
    {
        transform.gameObject.SetActive(false);
    }

    public static Vector3 RGB(Color color)
    {
        return new Vector3(color.r, color.g, color.b);
    }

    public static void SetRGBInChildren(GameObject gameObject, Vector3 rgb)
    {
        TraverseComponentsInChildren<Renderer>(gameObject.transform, renderer => renderer.SetRGB(rgb));
        // Each new colour reuses that component's own alpha, so only RGB changes.
        TraverseComponentsInChildren<TextMesh>(gameObject.transform, textMesh => textMesh.color = new Color(rgb.x, rgb.y, rgb.z, textMesh.color.a));
        TraverseComponentsInChildren<Graphic>(gameObject.transform, graphic => graphic.color = new Color(rgb.x, rgb.y, rgb.z, graphic.color.a));
    }

    public static void SetAlphaInChildren(GameObject gameObject, float a)
    {
        TraverseComponentsInChildren<Renderer>(gameObject.transform, renderer => renderer.SetAlpha(a));
        TraverseComponentsInChildren<TextMesh>(gameObject.transform, textMesh =>
        {
            Color color = textMesh.color;
            color.a = a;
            textMesh.color = color;
        });
        TraverseComponentsInChildren<Graphic>(gameObject.transform, graphic =>
        {
            Color color = graphic.color;
            color.a = a;
            graphic.color = color;
        });
    }

    /// <summary>
    /// Calls the action for each component of the type on the transform and everything under it.
    /// </summary>
    public static void TraverseComponentsInChildren<T>(Transform transform, Action<T> action)
    {
        // Only the first component of the type on each object is visited; objects without one are
        // skipped but their children are still walked.
        T component = transform.GetComponent<T>();

        if (component != null)
            action(component);

        // Depth-first: a parent is handled before its children, and the children in sibling order.
        foreach (Transform child in transform)
            TraverseComponentsInChildren(child, action);
    }

    /// <summary>
    /// Thousands are grouped: 12345 gives "12,345".
    /// </summary>
    public static string ToScoreString(int score)
    {
        // The invariant culture fixes the separator as a comma on every device locale; a negative
        // score keeps its leading minus, e.g. -1234 gives "-1,234".
        return score.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool IsOnline()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static int ToInt(string text, int defaultValue)
    {
        int value;
        // Null, empty or non-numeric text, or a number outside int range, yields the default.
        return int.TryParse(text, out value) ? value : defaultValue;
    }

    /// <summary>
    /// The decimal digits, most significant first; 0 gives one 0.
    /// </summary>
    public static int[] ToDigits(this int number)
    {
        List<int> digits = new List<int>();

        do
        {
            // Inserting at the front puts the most significant digit first; e.g. 305 yields 5,
            // then 0, then 3, stored as [3, 0, 5].
            digits.Insert(0, number % 10);
            number /= 10;
        }
        while (number > 0);

        return digits.ToArray();
    }
}
