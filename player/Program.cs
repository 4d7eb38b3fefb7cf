// The start: builds the game's two scenes, loads Menu and runs the engine stand-in's loop on the
// commands typed on standard input. --installed PACKAGE (repeatable) names an app on the device;
// --skip-videos closes each rewarded video without its reward.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
            if (args[i] == "--installed" && i + 1 < args.Length) Engine.InstalledPackages.Add(args[++i]);
            else if (args[i] == "--skip-videos") GoogleMobileAds.Api.RewardBasedVideoAd.SkipVideos = true;

        Scenes.Register();
        Engine.LoadScene(Constants.Menu);
        Engine.RunAll(Console.In);
    }
}
