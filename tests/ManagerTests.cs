/*
 * Drives the Manager singleton through scripted engine commands and checks its printed output and
 * the callbacks it fires for banner, interstitial, rewarded-video and dialog requests. Each test
 * opens the menu scene first. Simulated time is then advanced with "wait" commands so that ad
 * loads and dialog animations finish before the log is read.
 */
using UnityEngine;
using Xunit;

public class ManagerTests : Play
{
    private Manager OpenManager()
    {
        Engine.LoadScene(Constants.Menu);
        Run("wait 0.02");
        return Manager.Instance;
    }

    [Fact]
    public void TheBannerWaitsForItsLoadAndFollowsTheAdSettings()
    {
        GamePrefs.AdsEnabled = true;
        Manager manager = OpenManager();
        manager.ShowBanner();
        // Nothing is printed straight after ShowBanner, because the banner appears only after a
        // second of simulated time lets its load finish.
        Assert.DoesNotContain("banner shown", Printed);
        Run("wait 1");
        Assert.Contains("ad: banner shown", Printed);
        manager.HideBanner();
        Assert.Contains("ad: banner hidden", Printed);

        GamePrefs.AdsRemoved = true;
        manager.ShowBanner();
        // With AdsRemoved set, a second ShowBanner prints nothing, so the whole log holds exactly
        // one "ad: banner shown" line.
        Assert.Single(Printed.Split('\n'), line => line.Trim() == "ad: banner shown");
    }

    [Fact]
    public void TheInterstitialCallsBackAtOnceWithoutAdsAndOnCloseWithThem()
    {
        Manager manager = OpenManager();
        Run("wait 1");
        int closed = 0;
        manager.ShowInterstitial(() => closed++);
        // With ads not enabled, the callback runs during the call itself, so closed is already 1
        // and no interstitial is shown.
        Assert.Equal(1, closed);
        Assert.DoesNotContain("interstitial shown", Printed);

        GamePrefs.AdsEnabled = true;
        Run("wait 1");
        manager.ShowInterstitial(() => closed++);
        Assert.Contains("ad: interstitial shown", Printed);
        // With ads on, the callback waits for the ad to close: closed is still 1 right after
        // showing and becomes 2 only after another second.
        Assert.Equal(1, closed);
        Run("wait 1");
        Assert.Equal(2, closed);
        Assert.Contains("Ads / Show / Interstitial", Printed);
    }

    [Fact]
    public void TheVideoIsNotReadyUntilItsLoadEndsThenReportsFinished()
    {
        Manager manager = OpenManager();
        var results = new System.Collections.Generic.List<VideoResult>();
        manager.ShowVideo(results.Add);
        // No wait has run yet, so the video has not loaded and the callback gets NotReady at once.
        Assert.Equal(new[] { VideoResult.NotReady }, results);

        Run("wait 1");
        manager.ShowVideo(results.Add);
        Assert.Contains("ad: rewarded video shown", Printed);
        Run("wait 1");
        Assert.Equal(new[] { VideoResult.NotReady, VideoResult.Finished }, results);
    }

    [Fact]
    public void DialogsCallBackWithTheAnswerAfterHiding()
    {
        Manager manager = OpenManager();
        Run("wait 4");
        int ok = 0;
        manager.ShowMessage("Hello", () => ok++);
        Run("wait 0.5", "click Ok", "wait 0.5");
        Assert.Equal(1, ok);
        Assert.Null(Find<MessageBehaviour>());

        manager.ShowMessage("Hello", () => ok++);
        // Clicking the message object itself, not its Ok button, also dismisses it and fires the
        // callback.
        Run("wait 0.5", "click Message(Clone)", "wait 0.5");
        Assert.Equal(2, ok);

        string answers = "";
        manager.ShowConfirm("Question", "Title", "Sure?", () => answers += "hidden ", yes => answers += yes);
        Run("wait 0.5", "click Yes", "wait 0.5");
        manager.ShowConfirm("Question", "Title", "Sure?", yes => answers += " " + yes);
        Run("wait 0.5", "click No", "wait 0.5");
        // The first confirm's hide callback runs before its answer callback, giving "hidden True".
        // The second confirm has no hide callback and only appends " False".
        Assert.Equal("hidden True False", answers);
        Assert.Contains("analytics: event Question / Click / No", Printed);
    }
}
