using UnityEngine;

public static class Constants
{
    public static readonly string Menu = "Menu";
    public static readonly string MainGame = "MainGame";
    public static readonly string SaveFileName = "game.sav";

    public static readonly int TriggerNormal = Animator.StringToHash("normal");
    public static readonly int TriggerFinish = Animator.StringToHash("finish");

    // Analytics
    public static readonly string VideoAds = "Video Ads";
    public static readonly string WatchVideo = "Watch";
    public static readonly string SkipVideo = "Skip";
}
