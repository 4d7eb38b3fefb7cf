/*
 * Acts as a Singleton manager that owns the AdMob banner, interstitial and rewarded-video ads,
 * forwards analytics calls to a Google Analytics component, spawns message and confirm popups,
 * saves the game on pause or quit, and relays global button events. Start calls InitAds, which
 * creates the banner and interstitial, wires the rewarded-video handlers and starts every load.
 * The load handlers set flags that ShowBanner, ShowInterstitial and ShowVideo read before showing
 * anything. Stored interstitial and video callbacks are cleared before they run, so each stored
 * callback fires at most once.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using Facebook.Unity;

public class Manager : Singleton<Manager>
{
	private static readonly string AndroidBannerAUID = "ca-app-pub-0000000000000000/BANNER_AD_UNIT_ID";
	private static readonly string AndroidInterstitialAUID = "ca-app-pub-0000000000000000/INTERSTITIAL_AD_UNIT_ID";
	private static readonly string AndroidRewardedVideoAUID = "ca-app-pub-0000000000000000/REWARDED_VIDEO_AD_UNIT_ID";

	private BannerView _bannerView = null;
	private InterstitialAd _interstitial = null;
	private RewardBasedVideoAd _rewardBasedVideo = null;
	/// <summary>
	/// True once the last rewarded-video request has either loaded or failed, and false while a
	/// request is pending. ShowVideo answers NotReady while it is false.
	/// </summary>
	private bool _isRewardBasedVideoLoadFinished = false;
	/// <summary>
	/// Set only by ShowVideo when a video is actually shown. Whichever of the failed, rewarded or
	/// closed handlers runs first consumes it.
	/// </summary>
	private Action<VideoResult> _videoCallback = null;

	/// <summary>
	/// _isLoadingBanner stops overlapping banner loads. _isShowBanner remembers a show request made
	/// before the banner loaded, so OnBannerLoaded can show it when it arrives.
	/// </summary>
	private bool _isLoadingBanner = false;
	private bool _isBannerLoaded = false;
	private bool _isShowBanner = false;

	private bool _isInterstitialLoaded = false;
	private Action _interstitialClosedCallback = null;

	[Header("Analytics")]
	[SerializeField] private GoogleAnalyticsV4 _googleAnalytics = null;

	public GameObject messagePrefab = null;
	public GameObject confirmPrefab = null;

	private void InitAds()
	{
		RequestBanner();
		RequestInterstitial();

		// The rewarded-video object is the SDK's shared instance, so its handlers are attached
		// once here and every later RequestRewardBasedVideo reuses it.
		_rewardBasedVideo = RewardBasedVideoAd.Instance;
		_rewardBasedVideo.OnAdLoaded += OnRewardBasedVideoLoaded;
		_rewardBasedVideo.OnAdFailedToLoad += OnRewardBasedVideoFailedToLoad;
		_rewardBasedVideo.OnAdRewarded += OnRewardBasedVideoRewarded;
		_rewardBasedVideo.OnAdClosed += OnRewardBasedVideoClosed;
		RequestRewardBasedVideo();

		// Hidden right after the load request, so the banner stays off screen until ShowBanner
		// asks for it.
		_bannerView.Hide();
	} // InitAds

	private void RequestBanner()
	{
		_bannerView = new BannerView(AndroidBannerAUID, AdSize.SmartBanner, AdPosition.Bottom);
		_bannerView.OnAdLoaded += OnBannerLoaded;
		_bannerView.OnAdFailedToLoad += OnBannerFailedToLoad;
		_bannerView.OnAdLeavingApplication += OnBannerLeavingApplication;

		LoadBanner();
	} // RequestBanner

	private void LoadBanner()
	{
		// While a load is in flight, _isBannerLoaded stays false, so SetShowBanner records the
		// request instead of showing a banner that has not arrived.
		if (!_isLoadingBanner)
		{
			_isLoadingBanner = true;
			_isBannerLoaded = false;

			_bannerView.LoadAd(CreateAdRequest());
		}
	} // LoadBanner

	private void OnBannerLoaded(object sender, EventArgs args)
	{
		_isLoadingBanner = false;
		_isBannerLoaded = true;

		// Goes back through SetShowBanner, so the ads-enabled and ads-removed check runs again. A
		// banner whose ads were switched off while it loaded stays hidden.
		if (_isShowBanner)
			ShowBanner();
	} // OnBannerLoaded

	private void OnBannerFailedToLoad(object sender, EventArgs args)
	{
		// After a failure, the banner counts as not loaded, so the next show request starts a
		// fresh load.
		_isLoadingBanner = false;
		_isBannerLoaded = false;
	} // OnBannerFailedToLoad

	private void OnBannerLeavingApplication(object sender, EventArgs args)
	{
		_isLoadingBanner = false;
		_isBannerLoaded = false;
	} // OnBannerLeavingApplication

	private void RequestInterstitial()
	{
		_isInterstitialLoaded = false;

		// Each request builds a new InterstitialAd with its own handlers, replacing the previous
		// object.
		_interstitial = new InterstitialAd(AndroidInterstitialAUID);
		_interstitial.OnAdLoaded += OnInterstitialLoaded;
		_interstitial.OnAdFailedToLoad += OnInterstitialFailedToLoad;
		_interstitial.OnAdClosed += OnInterstitialClosed;
		_interstitial.LoadAd(CreateAdRequest());
	} // RequestInterstitial

	private void OnInterstitialLoaded(object sender, EventArgs args)
	{
		_isInterstitialLoaded = true;
	} // OnInterstitialLoaded

	private void OnInterstitialFailedToLoad(object sender, EventArgs args)
	{
		_isInterstitialLoaded = false;
	} // OnInterstitialFailedToLoad

	private void OnInterstitialClosed(object sender, EventArgs args)
	{
		// The field is cleared before the callback runs. A callback that immediately calls
		// ShowInterstitial again can store its own callback without it being wiped afterwards.
		if (_interstitialClosedCallback != null)
		{
			var callback = _interstitialClosedCallback;
			_interstitialClosedCallback = null;
			callback();
		}
	} // OnInterstitialClosed

	private void RequestRewardBasedVideo()
	{
		_isRewardBasedVideoLoadFinished = false;

		_rewardBasedVideo.LoadAd(CreateAdRequest(), AndroidRewardedVideoAUID);
	} // RequestRewardBasedVideo

	private void OnRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		_isRewardBasedVideoLoadFinished = true;
	} // OnRewardBasedVideoLoaded

	private void OnRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		// A failed load still counts as finished, so ShowVideo then checks IsLoaded and answers
		// Failed instead of NotReady.
		_isRewardBasedVideoLoadFinished = true;

		if (_videoCallback != null)
		{
			var callback = _videoCallback;
			_videoCallback = null;
			callback(VideoResult.Failed);
		}
	} // OnRewardBasedVideoFailedToLoad

	/// <summary>
	/// If the reward event arrives before the close event, the callback gets Finished and is
	/// cleared. OnRewardBasedVideoClosed then finds null and sends no Skipped.
	/// </summary>
	private void OnRewardBasedVideoRewarded(object sender, Reward args)
	{
		if (_videoCallback != null)
		{
			var callback = _videoCallback;
			_videoCallback = null;
			callback(VideoResult.Finished);
		}

		RequestRewardBasedVideo();
	} // OnRewardBasedVideoRewarded

	/// <summary>
	/// A close with no reward first delivers Skipped. In both handlers a new video is requested so
	/// one can be ready for the next ShowVideo.
	/// </summary>
	private void OnRewardBasedVideoClosed(object sender, EventArgs args)
	{
		if (_videoCallback != null)
		{
			var callback = _videoCallback;
			_videoCallback = null;

			callback(VideoResult.Skipped);
		}

		RequestRewardBasedVideo();
	} // OnRewardBasedVideoClosed

	private AdRequest CreateAdRequest()
	{
		return new AdRequest.Builder().Build();
	} // CreateAdRequest

	private void SetShowBanner(bool isShow)
	{
		// With ads disabled or removed, show returns early and _isShowBanner is left unchanged;
		// hide still hides a banner shown before.
		if (isShow && (!GamePrefs.AdsEnabled || GamePrefs.AdsRemoved))
			return;

		// A loaded banner is shown at once. Otherwise the request is remembered and a load is
		// started if none is running.
		if (isShow)
		{
			if (_isBannerLoaded)
			{
				_bannerView.Show();
			}
			else
			{
				_isShowBanner = true;
				if (!_isLoadingBanner)
					LoadBanner();
			}
		}
		else
		{
			_isShowBanner = false;
			_bannerView.Hide();
		}
	} // SetShowBanner

	public void ShowBanner()
	{
		SetShowBanner(true);
	} // ShowBanner

	public void HideBanner()
	{
		SetShowBanner(false);
	} // HideBanner

	/// <summary>
	/// Looks at the singleton's _instance field and does nothing when it is null.
	/// </summary>
	public static void SafeHideBanner()
	{
		if (_instance != null)
			_instance.SetShowBanner(false);
	} // SafeHideBanner

	/// <summary>
	/// closedCallback runs exactly once when one is passed: at once if ads are off, removed or not
	/// ready, or later from OnInterstitialClosed if the ad is shown. Only the ads-off path returns
	/// before RequestInterstitial. Every other path requests a fresh interstitial, even right after
	/// calling Show.
	/// </summary>
	public void ShowInterstitial(Action closedCallback = null)
	{
		if (!GamePrefs.AdsEnabled || GamePrefs.AdsRemoved)
		{
			if (closedCallback != null)
				closedCallback();

			return;
		}

		if (_isInterstitialLoaded)
		{
			if (_interstitial.IsLoaded())
			{
				LogEvent("Ads", "Show", "Interstitial");
				_interstitialClosedCallback = closedCallback;
				_interstitial.Show();
			}
			else
			{
				if (closedCallback != null)
					closedCallback();
			}
		}
		else
		{
			if (closedCallback != null)
				closedCallback();
		}

		RequestInterstitial();
	} // ShowInterstitial

	/// <summary>
	/// callback is invoked without a null check, so callers must pass one. The call gives NotReady
	/// while a load is pending, Failed if the finished load has no ad (and a new load starts), or a
	/// later result from the ad handlers. Ads-enabled preferences are not checked here.
	/// </summary>
	public void ShowVideo(Action<VideoResult> callback)
	{
		if (_isRewardBasedVideoLoadFinished)
		{
			if (_rewardBasedVideo.IsLoaded())
			{
				_videoCallback = callback;
				_rewardBasedVideo.Show();
			}
			else
			{
				callback(VideoResult.Failed);
				RequestRewardBasedVideo();
			}
		}
		else
		{
			callback(VideoResult.NotReady);
		}
	} // ShowVideo

	public void LogScreen(string title)
	{
		_googleAnalytics.LogScreen(title);
	} // LogScreen

	/// <summary>
	/// Forwards to the serialized analytics component, which must be assigned. value defaults to 1.
	/// </summary>
	public void LogEvent(string category, string action, string label, long value = 1)
	{
		_googleAnalytics.LogEvent(category, action, label, value);
	} // LogEvent

	private void Start()
	{
		InitAds();
	} // Start

	public void ShowMessage(string message, Action callback = null)
	{
		// Parents the popup under the first Canvas that FindObjectOfType returns, so the scene
		// needs a Canvas and the prefab fields must be set.
		Canvas canvas = FindObjectOfType<Canvas>();
		GameObject go = Helper.CreateUI(messagePrefab, canvas.transform);
		MessageBehaviour ui = go.GetComponent<MessageBehaviour>();
		ui.Construct(message, callback);
	} // ShowMessage

	public void ShowConfirm(string name, string title, string message, Action<bool> callback = null)
	{
		Canvas canvas = FindObjectOfType<Canvas>();
		GameObject go = Helper.CreateUI(confirmPrefab, canvas.transform);
		ConfirmBehaviour ui = go.GetComponent<ConfirmBehaviour>();
		ui.Construct(name, title, message, callback);
	} // ShowConfirm

	public void ShowConfirm(string name, string title, string message, Action hideCallback, Action<bool> callback = null)
	{
		Canvas canvas = FindObjectOfType<Canvas>();
		GameObject go = Helper.CreateUI(confirmPrefab, canvas.transform);
		ConfirmBehaviour ui = go.GetComponent<ConfirmBehaviour>();
		// HideCallback is assigned before Construct, so it is already in place while the popup is
		// being built.
		ui.HideCallback = hideCallback;
		ui.Construct(name, title, message, callback);
	} // ShowConfirm

	private void OnApplicationPause(bool pauseStatus)
	{
		// pauseStatus is true when the app goes to the background, which saves the game. Resuming
		// reports app activation through FBHelper.
		if (pauseStatus)
		{
			SaveGame();
		}
		else
		{
			FBHelper.ActivateApp();
		}
	} // OnApplicationPause

	private void OnApplicationQuit()
	{
		SaveGame();
	} // OnApplicationQuit

	private void SaveGame()
	{
		// Saves only when a MainGame object exists in the current scene. Elsewhere, pause and quit
		// save nothing.
		MainGame mainGame = FindObjectOfType<MainGame>();
		if (mainGame != null)
		{
			mainGame.Save();
		}
	} // SaveGame

	private bool _isFirstTime = true;

	/// <summary>
	/// On the first OnGUI call per instance, enlarges the shared GUI.skin label, text field and
	/// button heights, more on Android than iPhone. The change lasts for later immediate-mode GUI
	/// drawn with that skin.
	/// </summary>
	private void OnGUI()
	{
		if (_isFirstTime)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				var labelStyle = GUI.skin.label;
				var height = 40f;
				GUI.skin.textField.fixedHeight = height;
				labelStyle.fixedHeight = height;
				GUI.skin.button.fixedHeight = 60f;
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				var labelStyle = GUI.skin.label;
				var height = 60f;
				GUI.skin.textField.fixedHeight = height;
				labelStyle.fixedHeight = height;
				GUI.skin.button.fixedHeight = 100f;
			}

			_isFirstTime = false;
		}
	} // OnGUI

	/// <summary>
	/// The event is static while the add and remove methods are instance members, so subscribers
	/// are shared across Manager instances. The Safe variants skip removal when no instance exists.
	/// </summary>
	static event Action _onButtonDown;
	public void AddButtonDownEventHandler(Action handler) { _onButtonDown += handler; }
	public void RemoveButtonDownEventHandler(Action handler) { _onButtonDown -= handler; }
	public static void SafeRemoveButtonDownEventHandler(Action handler)
	{
		if (_instance != null)
			_instance.RemoveButtonDownEventHandler(handler);
	} // SafeRemoveButtonDownEventHandler

	public void OnButtonDown()
	{
		if (_onButtonDown != null)
			_onButtonDown();
	} // OnButtonDown

	static event Action _onButtonUp;
	public void AddButtonUpEventHandler(Action handler) { _onButtonUp += handler; }
	public void RemoveButtonUpEventHandler(Action handler) { _onButtonUp -= handler; }
	public static void SafeRemoveButtonUpEventHandler(Action handler)
	{
		if (_instance != null)
			_instance.RemoveButtonUpEventHandler(handler);
	} // SafeRemoveButtonUpEventHandler

	public void OnButtonUp()
	{
		if (_onButtonUp != null)
			_onButtonUp();
	} // OnButtonUp
} // Manager
