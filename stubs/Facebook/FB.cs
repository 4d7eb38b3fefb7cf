// Stand-in for the Facebook SDK for Unity (not the SDK): initialising succeeds at once, and
// ActivateApp prints what it would report.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Engine.Print("facebook: app activated");
    }
}
