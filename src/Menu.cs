/*
 * Runs the menu scene. Awake loads the save file to decide whether the new-game button appears,
 * and shows a cross-promotion button until another app is detected. When MenuVisited is not yet
 * set, Awake counts a play toward enabling ads and animates the buttons in; otherwise the title
 * animations jump straight to their loop. Button handlers play a click sound through
 * OnButtonClick, update GamePrefs, and load the main scene or open an external link. DoGUI draws
 * immediate-mode controls that toggle ad, rating and score preferences.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class Menu : SceneBehaviour
{
	private static readonly int TriggerLoop = Animator.StringToHash("loop");
	private static readonly float ButtonDelayTime = 2.5f;
	private static readonly float ScaleDuration = 0.25f;
	private static readonly Vector3 MaxScale = new Vector3(1.2f, 1.2f, 1f);
	private static readonly float BottomDeltaY = 300f;
	private static readonly float MoveDuration = 0.25f;

	public Animator titleAnimator = null;
	public Animator monstersAnimator = null;

	public GameObject playButton = null;
	public GameObject newGameButton = null;
	public GameObject buttons = null;
	public GameObject promoteButton = null;

	public Animator rateAnimator = null;
	public RuntimeAnimatorController rateController = null;
	private RuntimeAnimatorController _buttonController = null;

	protected override string Name { get { return "Menu"; } }

	protected override void Awake()
	{
		base.Awake();

		GamePrefs.GameData = GameData.Load(Constants.SaveFileName);
		if (GamePrefs.GameData != null)
		{
			newGameButton.SetActive(true);
		}

		// The install check runs only until it succeeds once, after which the stored flag skips
		// it.
		if (!GamePrefs.FruitLineInstalled && AppHelper.IsAppInstalled("com.cydavia.fruitline"))
		{
			GamePrefs.FruitLineInstalled = true;
		}

		if (!GamePrefs.FruitLineInstalled)
		{
			promoteButton.SetActive(true);
		}

		if (GamePrefs.MenuVisited)
		{
			titleAnimator.SetTrigger(TriggerLoop);
			monstersAnimator.SetTrigger(TriggerLoop);
		}
		else
		{
			GamePrefs.MenuVisited = true;

			// Plays are counted only while ads are off. If Settings.AdsMinPlayGame were 3, the
			// third counted visit would turn ads on.
			if (!GamePrefs.AdsEnabled)
			{
				++GamePrefs.PlayGame;
				if (GamePrefs.PlayGame >= Settings.AdsMinPlayGame)
				{
					GamePrefs.AdsEnabled = true;
				}
			}

			// Input stays off while the buttons are pushed down by BottomDeltaY. After the play
			// button scales in, they slide back up by the same amount and input returns.
			SetUIEnabled(false);
			RectTransform buttonsRect = buttons.GetComponent<RectTransform>();
			Vector2 targetPosition = buttonsRect.anchoredPosition;
			targetPosition.y -= BottomDeltaY;
			buttonsRect.anchoredPosition = targetPosition;

			ShowButton(playButton, ButtonDelayTime, () =>
			{
				ActionHelper.PlayAction(buttons, AnchoredMove1DAction.MoveYBy(BottomDeltaY, MoveDuration, Ease.BackOut), () =>
				{
					SetUIEnabled(true);
				});
			});

			if (newGameButton.activeSelf)
			{
				// Starts 0.1 s after the play button, so the two pop in one after the other.
				ShowButton(newGameButton, ButtonDelayTime + 0.1f);
			}
		}

		if (!GamePrefs.Rated)
		{
			// Keeps the normal controller so Rate can restore it once the player has rated.
			_buttonController = rateAnimator.runtimeAnimatorController;
			rateAnimator.runtimeAnimatorController = rateController;
		}
	} // Awake

	private void ShowButton(GameObject button, float delay, Action callback = null)
	{
		// The animator is disabled during the pop so it does not override the scale. The button
		// starts at zero, waits delay, grows to 1.2 and then returns to 1 over 0.25 s each, before
		// the animator and callback resume.
		Animator animator = button.GetComponent<Animator>();
		animator.enabled = false;
		button.transform.localScale = Vector3.zero;
		ScaleAction expand = ScaleAction.ScaleTo(MaxScale, ScaleDuration);
		ScaleAction reduce = ScaleAction.ScaleTo(Vector3.one, ScaleDuration);
		SequenceAction sequence = SequenceAction.Create(DelayAction.Create(delay), expand, reduce);
		ActionHelper.PlayAction(button, sequence, () =>
		{
			animator.enabled = true;
			if (callback != null)
				callback();
		});
	} // ShowButton

	protected override void Start()
	{
		base.Start();

		// Music starts only if none is playing, so returning to the menu does not restart the
		// track.
		if (!SoundManager.IsPlayingMusic())
			SoundManager.PlayMusic(MusicID.BGM);
	} // Start

	public void Play()
	{
		OnButtonClick("Play", SoundID.Next);
		GamePrefs.MenuToMainGame = true;
		SceneManager.LoadScene(Constants.MainGame);
	} // Play

	public void NewGame()
	{
		OnButtonClick("New Game", SoundID.Next);
		// GamePrefs is reset and the game loads only when the player confirms. A refusal leaves
		// everything as it was.
		Manager.Instance.ShowConfirm("Delete Game Data?", Settings.DeleteTitle, Settings.DeleteMessage, (yes) =>
		{
			if (yes)
			{
				GamePrefs.Reset();
				GamePrefs.MenuToMainGame = true;
				SceneManager.LoadScene(Constants.MainGame);
			}
		});
	} // NewGame

	public void Rate()
	{
		OnButtonClick("Rate", SoundID.Next);
		// The first press marks the game rated and restores the plain button animation. The link
		// opens on every press.
		if (!GamePrefs.Rated)
		{
			GamePrefs.RatingShowed = true;
			GamePrefs.Rated = true;
			rateAnimator.runtimeAnimatorController = _buttonController;
		}

		Application.OpenURL(Settings.AppURL);
	} // Rate

	public void CrossPromotion()
	{
		OnButtonClick("CrossPromotion", SoundID.Next);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.cydavia.fruitline");
	} // CrossPromotion

	public void DoGUI()
	{
		if (GUILayout.Button("Clear data"))
		{
			GamePrefs.Clear();
		}

		if (GamePrefs.AdsEnabled)
		{
			// Disabling ads also zeroes PlayGame, so the count toward re-enabling starts over.
			if (GUILayout.Button("Disable Ads"))
			{
				GamePrefs.AdsEnabled = false;
				GamePrefs.PlayGame = 0;
			}

			if (GamePrefs.AdsRemoved)
			{
				if (GUILayout.Button("Add Ads"))
				{
					GamePrefs.AdsRemoved = false;
				}
			}
			else
			{
				if (GUILayout.Button("Remove Ads"))
				{
					GamePrefs.AdsRemoved = true;
				}
			}

			if (GamePrefs.Highscore > 0)
			{
				if (GUILayout.Button("Reset Highscore"))
				{
					GamePrefs.Highscore = 0;
				}
			}

			if (!GamePrefs.VideoPopup)
			{
				if (GUILayout.Button("Show Video popup"))
				{
					GamePrefs.VideoPopup = true;
				}
			}
		}
		else
		{
			if (GUILayout.Button("Enable Ads"))
			{
				GamePrefs.AdsEnabled = true;
			}
		}

		if (GamePrefs.RatingShowed)
		{
			if (GUILayout.Button("Reset Rating"))
			{
				GamePrefs.RatingShowed = false;
			}
		}

		if (GUILayout.Button("Average Score"))
		{
			Manager.Instance.ShowMessage(string.Format("Average Score: {0}", GamePrefs.AverageScore));
		}
	} // DoGUI
} // Menu
