/*
 * Runs the game's screens as a single instance. It listens for game state changes and maps each
 * new state to music, the money display and one screen from the GUIs list, which is indexed by the
 * GUIType value. A screen swap fades the active screen out and the new one in, and keeps input
 * blocked until the fade ends. A scene swap adds a full-screen curtain and an asynchronous level
 * load between those two steps. It also opens popups, messages, alerts, prize and daily reward
 * windows, and it registers with the ad library so that closing a load ad sets a preference flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BxLib.BxAds;

public class GUIManager : MonoBehaviour, IBXListener {
	/// <summary>
	/// ChangeLanguage raises this with the new language id; when nothing is subscribed, the call
	/// does nothing.
	/// </summary>
	public static event System.Action<string> OnLanguageChanged;
	private static GUIManager _instance;

	#region IBXListener implementation
	void IBXListener.onAdLoadClosed ()
	{
		// This is the only ad close callback that acts; it sets the prefs flag canShowGooglePlus.
		PrefsManager.instance.canShowGooglePlus = true;
	}

	void IBXListener.onAdExitClosed ()
	{
	}

	void IBXListener.onAdWinClosed ()
	{
	}

	void IBXListener.onAdLoseClosed ()
	{
	}

	void IBXListener.onAdRewardedClosed ()
	{
	}
	#endregion


	[SerializeField] public Camera guiCamera;
	[SerializeField] SpriteRenderer splash;
	/// <summary>
	/// The change routines index this list by (int)GUIType, so its order must match the enum;
	/// GUIType.None is never used as an index.
	/// </summary>
	[SerializeField] List<GuiBehaviour> GUIs;
	[SerializeField] GameObject moneyLabel;
	[SerializeField] AdRewardController adReward;
	[SerializeField] GameObject dailyReward;
	[SerializeField] PopUpController popUpWindow;
	[SerializeField] GameObject GUIAlert;
	[SerializeField] MessageController messageWindow;
	[SerializeField] GUIAnimationController sceneCurtain;
	[SerializeField] GUIAnimationController moneyDisplay;
	[SerializeField] public TutorialPause tutorialPause;

	/// <summary>
	/// Only one scene change runs at a time: each ChangeScene or ChangeSceneGUI call stops this
	/// coroutine before starting its own.
	/// </summary>
	Coroutine changeSceneCoroutine;

	bool _onLoadedCalled = false;
	bool _splashFading;
	/// <summary>
	/// _currentGUI lets ChangeGUI skip a request for the screen already shown; both fields are
	/// updated before the swap starts, not after it.
	/// </summary>
	GUIType _currentGUI = GUIType.None;
	GUIType _prevGUI = GUIType.None;

	public static GUIManager instance { get { return _instance; } }
	/// <summary>
	/// True while any of the four modal windows is active; ShowPrize refuses to open while this
	/// holds.
	/// </summary>
	public bool isAnyPopupShowing { get { return adReward.gameObject.activeSelf || dailyReward.gameObject.activeSelf || popUpWindow.gameObject.activeSelf || messageWindow.gameObject.activeSelf; } }
	public bool isAdRewardShowing { get { return adReward.gameObject.activeSelf; } }
	public bool isDailyRewardShowing { get { return dailyReward.gameObject.activeSelf; } }
	public bool isPopUpMessageShowing { get { return popUpWindow.gameObject.activeSelf; } }
	public bool isTutorialPauseActive { get { return tutorialPause.gameObject.activeSelf; } }

	void Awake()
	{
		if(_instance)
		{
			// A second instance removes only this component and leaves _instance pointing at the
			// first one.
			Destroy(this);
			return;
		}

		_instance = this;

		GameStateManager.GameStateChanged += OnGameStateChanged;

		guiCamera = GameObject.Find("GUI Camera").GetComponent<Camera>();

		// PLACE BANNER
		BxLib.BxAds.BxAds.GetInstance().AddListener(this);
		BxLib.BxAds.BxAds.GetInstance().SetBannerPosition(1);

		_onLoadedCalled = false;

		// Switching each window on and then off runs its first-activation setup now, so it is
		// ready later but starts hidden.
		foreach (var gui in GUIs) 
		{
			gui.gameObject.SetActive(true);
			gui.gameObject.SetActive(false);
		}

		popUpWindow.gameObject.SetActive(true);
		popUpWindow.gameObject.SetActive(false);

		adReward.gameObject.SetActive(true);
		adReward.gameObject.SetActive(false);

		dailyReward.gameObject.SetActive(true);
		dailyReward.gameObject.SetActive(false);
	}

	void Start()
	{
	}

	void OnDestroy()
	{
		// Unsubscribing from the static event stops it calling into a destroyed object; any
		// exception during teardown is swallowed.
		try 
		{
			GameStateManager.GameStateChanged -= OnGameStateChanged;
			if(BxLib.BxAds.BxAds.GetInstance())
			{
				BxLib.BxAds.BxAds.GetInstance().RemoveListener(this);
			}
		}
		catch 
		{
		}
	}

	public void ChangeLanguage(string langId)
	{
		if(null != OnLanguageChanged)
		{
			OnLanguageChanged(langId);
		}
	}

	public void ShowTutorialPause()
	{
		tutorialPause.gameObject.SetActive(true);
	}

	public void ShowPopUp(string titleKey, string messageKey, bool showCancel, int spriteIndex, PopUpController.PopupCallbackDelegate callback, string replaceText = null, string newText = null, int buyWorld = -1)
	{
		// A request made while a popup is already open is dropped, not queued; the other overloads
		// work the same way.
		if(!isPopUpMessageShowing)
		{
			popUpWindow.ShowPopUp(titleKey, messageKey, showCancel, spriteIndex, callback, replaceText, newText, buyWorld);
		}
	}

	public void ShowPopUp(string titleKey, string messageKey, bool showCancel = false, PopUpController.PopupCallbackDelegate buttonAction = null)
	{
		if(!isPopUpMessageShowing)
		{
			popUpWindow.ShowPopUp(titleKey, messageKey, showCancel, buttonAction);
		}
	}

	public void ShowPopUp(string stringKeySuffix)
	{
		if(!isPopUpMessageShowing)
		{
			popUpWindow.ShowPopUp(stringKeySuffix);
		}
	}

	public void ShowMessage(string text, System.Action callback, float offset = 0, bool enableCollider = true)
	{
		// Each call replaces the close callback. offset moves only the first child horizontally,
		// and enableCollider switches the collider on the second child.
		messageWindow.onClose = callback;
		messageWindow.SetText(text);
		Vector3 largeMessagePosition = messageWindow.transform.GetChild(0).localPosition;
		largeMessagePosition.x = offset;
		messageWindow.transform.GetChild(0).localPosition = largeMessagePosition;
		messageWindow.gameObject.SetActive(true);

		messageWindow.transform.GetChild(1).GetComponent<Collider>().enabled = enableCollider;
	}

	public void HideMessage()
	{
		// Calls the close handler by name on the window; DontRequireReceiver keeps this silent if
		// nothing handles it.
		messageWindow.SendMessage("area_close_OnClick", SendMessageOptions.DontRequireReceiver);
	}

	public GameObject ShowAlert(Transform t, Vector3 offset, Vector3 balloonScale)
	{
		// Each call creates a new alert object and hands it to the caller, and nothing here
		// destroys it; the shorter overloads pass offset (0.8, 0.8) and balloon scale 0.5.
		GameObject alert = Instantiate(GUIAlert);
		AlertController alertController = alert.GetComponent<AlertController>();
		alertController.ShowAlert(t, offset, balloonScale);
		return alert;
	}

	public GameObject ShowAlert(Transform t)
	{
		GameObject alert = Instantiate(GUIAlert);
		AlertController alertController = alert.GetComponent<AlertController>();
		alertController.ShowAlert(t, new Vector3(0.8f, 0.8f), Vector2.one * 0.5f);
		return alert;
	}

	public GameObject ShowAlert(Transform t, BoxCollider button, Color backgroundColor)
	{
		GameObject alert = Instantiate(GUIAlert);
		AlertController alertController = alert.GetComponent<AlertController>();
		alertController.ShowAlert(t, button, backgroundColor, new Vector3(0.8f, 0.8f), Vector2.one * 0.5f);
		return alert;
	}

	public GameObject ShowAlert(Transform t, BoxCollider button, Vector3 backgroundScale, Color backgroundColor)
	{
		GameObject alert = Instantiate(GUIAlert);
		AlertController alertController = alert.GetComponent<AlertController>();
		alertController.ShowAlert(t, button, backgroundScale, backgroundColor, new Vector3(0.8f, 0.8f), Vector2.one * 0.5f);
		return alert;
	}

	public void ShowPrize(int type, string name, bool showPlay, string titleId = "Video_reward")
	{
		if(isAnyPopupShowing)
		{
			return;
		}

		adReward.ShowPrize(type, name, showPlay, titleId);
	}

	public void ShowDailyReward()
	{
		// Unscaled time ignores Time.timeScale, so the window opens only after 60 real seconds
		// have passed since the stored time; with lastDailyTime 30 it opens from second 90.
		if(Time.unscaledTime - PrefsManager.instance.lastDailyTime >= 60)
		{
			dailyReward.SetActive(true);
			StartCoroutine(dailyReward.GetComponent<GUIAnimationController>().FadeInCoroutine(0.25f));
		}
	}

	public IEnumerator ChangeGUIRoutine(GUIType type, System.Action finishShowCallback = null, System.Action finishHideCallback = null)
	{
		if(GUIType.InGame == type)
		{
			BxAds.GetInstance().EnterGame();
		}

		foreach(var gui in GUIs)
		{
			// Only the first active screen is faded and hidden. Its input is turned off before the
			// 0.5 second fade, so taps during the fade are ignored.
			if(gui.activeSelf)
			{
				GUIAnimationController guiAnim = gui.GetComponent<GUIAnimationController>();
				gui.inputActive = false;
				if(guiAnim)
				{
					yield return StartCoroutine(guiAnim.FadeOutCoroutine(0.5f, null));
				}
				gui.SetGuiActive(false);
				break;
			}
		}

		if(null != finishHideCallback)
		{
			finishHideCallback();
		}

		if(GUIType.None != type)
		{
			// Input comes back only after the fade in, which lasts 0.2 seconds for PreGameOver and
			// 0.5 seconds for other screens.
			GUIs[(int)type].SetGuiActive(true);
			GUIAnimationController guiAnim = GUIs[(int)type].GetComponent<GUIAnimationController>();
			
			if(guiAnim)
			{
				if(GUIType.PreGameOver == type) // Does a more short animation
				{
					yield return StartCoroutine(guiAnim.FadeInCoroutine(0.2f));
				}
				else
				{
					yield return StartCoroutine(guiAnim.FadeInCoroutine(0.5f));
				}
			}

			GUIs[(int)type].inputActive = true;
		}

		if(null != finishShowCallback)
		{
			finishShowCallback();
		}
	}

	public void ChangeGUI(GUIType type, System.Action finishShowCallback = null, System.Action finishHideCallback = null)
	{
		if(_currentGUI == type)
		{
			return;
		}

		_prevGUI = _currentGUI;
		_currentGUI = type;

		StartCoroutine(ChangeGUIRoutine(type, finishShowCallback));
	}

	public void ChangeSceneGUI(string sceneName, GUIType newGUI, System.Action onFinishLoading = null)
	{
		_prevGUI = _currentGUI;
		_currentGUI = newGUI;

		if(null != changeSceneCoroutine)
		{
			StopCoroutine(changeSceneCoroutine);
		}

		changeSceneCoroutine = StartCoroutine(ChangeSceneGUICoroutine(sceneName, newGUI, onFinishLoading));
	}

	IEnumerator ChangeSceneGUICoroutine(string sceneName, GUIType newGUI, System.Action onFinishLoading = null)
	{
		// Both handles are reused. First they hold the curtain fade in and the old screen's fade
		// out, which run together; later they hold the curtain fade out and the new screen's fade
		// in.
		Coroutine openingAnim = null;
		Coroutine closingAnim = null;
		if(null != sceneCurtain)
		{
			sceneCurtain.gameObject.SetActive(true);
			openingAnim = StartCoroutine(sceneCurtain.FadeInCoroutine(0.5f));
		}

		if(GUIType.InGame == newGUI)
		{
			BxAds.GetInstance().EnterGame();
		}

		// Close the current gui
		foreach(var gui in GUIs)
		{
			if(gui.activeSelf)
			{
				GUIAnimationController guiAnim = gui.GetComponent<GUIAnimationController>();
				gui.inputActive = false;
				if(guiAnim)
				{
					closingAnim = StartCoroutine(guiAnim.FadeOutCoroutine(0.5f, () => {
						gui.SetGuiActive(false);
					}));

				}
				else
				{
					gui.SetGuiActive(false);
				}
				break;
			}
		}

		// The level load starts only once the curtain fully covers the screen, and the old
		// screen's fade is awaited after loading.
		if(null != openingAnim)
		{
			yield return openingAnim;
		}

		// Load Scene
		AsyncOperation async = Application.LoadLevelAsync(sceneName);
		yield return async;

		if(null != closingAnim)
		{
			yield return closingAnim;
		}

		// Show New GUI
		if(null != sceneCurtain)
		{
			openingAnim = StartCoroutine(sceneCurtain.FadeOutCoroutine(0.5f));
		}

		if(GUIType.None != newGUI)
		{
			GUIs[(int)newGUI].SetGuiActive(true);
			GUIAnimationController guiAnim = GUIs[(int)newGUI].GetComponent<GUIAnimationController>();
			
			if(guiAnim)
			{
				// Input is re-enabled from the fade's completion callback, so the new screen
				// accepts taps only once it is fully shown.
				closingAnim = StartCoroutine(guiAnim.FadeInCoroutine(0.5f, ()=>{
					GUIs[(int)newGUI].inputActive = true;
				}));
			}
			else
			{
				GUIs[(int)newGUI].inputActive = true;
			}
		}

		if(null != openingAnim)
		{
			yield return openingAnim;
			// The curtain is switched off after it fades out, and onFinishLoading runs only after
			// both fades have ended.
			sceneCurtain.gameObject.SetActive(false);	
		}

		if(null != closingAnim)
		{
			yield return closingAnim;
		}

		if(null != onFinishLoading)
		{
			onFinishLoading();
		}
	}

	public void ChangeScene(string sceneName, float fadeInTime = 1, float fadeOutTime = 1, System.Action onFinishLoading = null)
	{
		if(null != changeSceneCoroutine)
		{
			StopCoroutine(changeSceneCoroutine);
		}

		changeSceneCoroutine = StartCoroutine(ChangeSceneCoroutine(sceneName, fadeInTime, fadeOutTime, onFinishLoading));
	}

	IEnumerator ChangeSceneCoroutine(string sceneName, float fadeInTime = 1, float fadeOutTime = 1, System.Action onFinishLoading = null)
	{
		if(sceneCurtain != null)
		{
			sceneCurtain.gameObject.SetActive(true);
			
			// fadeInTime and fadeOutTime only decide whether each curtain fade happens: a positive
			// value gives a 1 second fade, and zero or less skips it.
			if(fadeInTime > 0)
			{
				yield return StartCoroutine(sceneCurtain.FadeInCoroutine(1));
			}
		}


		AsyncOperation async = Application.LoadLevelAsync(sceneName);
		yield return async;

		// Unlike in ChangeSceneGUI, the callback here runs right after loading and before the
		// curtain fades out.
		if(null != onFinishLoading)
		{
			onFinishLoading();
		}

		if(sceneCurtain != null)
		{
			if(fadeOutTime > 0)
			{		
				yield return StartCoroutine(sceneCurtain.FadeOutCoroutine(1));
			}

			sceneCurtain.gameObject.SetActive(false);
		}
	}

	public void ShowMoney(float time = 0.5f)
	{
		// Starts a fade only when the display is not already showing or shown, so repeated calls
		// do not restart it; HideMoney is the mirror of this.
		if(GUIAnimationState.Showing != moneyDisplay.animationState && GUIAnimationState.Shown != moneyDisplay.animationState)
		{
			StartCoroutine(moneyDisplay.FadeInCoroutine(0.5f));
		}
	}

	public void HideMoney(float time = 0.5f)
	{
		if(GUIAnimationState.Showing == moneyDisplay.animationState || GUIAnimationState.Shown == moneyDisplay.animationState)
		{
			StartCoroutine(moneyDisplay.FadeOutCoroutine(0.5f));
		}
	}

	void OnGameStateChanged(GameState prevState, GameState newState, System.Action callback = null)
	{
		// A repeated state, or any change into or out of Tutorial, leaves the screens untouched.
		if(prevState == newState || newState == GameState.Tutorial || prevState == GameState.Tutorial)
		{
			return;
		}

		switch (newState) 
		{
		case GameState.MainMenu:
			SoundManager.instance.PlayMenuMusic(0);

			if(GUIAnimationState.Showing == moneyDisplay.animationState || GUIAnimationState.Shown == moneyDisplay.animationState)
			{
                StartCoroutine(moneyDisplay.FadeOutCoroutine(0.5f));
			}

			// Menu and game states need the Game scene. From another scene the level is loaded
			// behind a curtain; inside Game only the screen is swapped. Either way the callback
			// runs once the new screen has finished showing.
			if(Application.loadedLevelName != "Game")
			{
				ChangeSceneGUI("Game", GUIType.MainMenu, callback);
			}
			else
			{
				ChangeGUI(GUIType.MainMenu, callback);
			}
			break;
		case GameState.WorldSelection:
			SoundManager.instance.PlayMenuMusic(0);

			if(GUIAnimationState.Showing == moneyDisplay.animationState || GUIAnimationState.Shown == moneyDisplay.animationState)
			{
				StartCoroutine(moneyDisplay.FadeOutCoroutine(0.5f));
			}

			if(Application.loadedLevelName != "Game")
			{
				ChangeSceneGUI("Game", GUIType.WorldSelection, callback);
			}
			else
			{
				ChangeGUI(GUIType.WorldSelection, callback);
			}
			break;
		case GameState.InGame:
			SoundManager.instance.PlayInGameMusic();

			if(GUIAnimationState.Shown != moneyDisplay.animationState && GUIAnimationState.Showing != moneyDisplay.animationState)
			{
                StartCoroutine(moneyDisplay.FadeInCoroutine(0.5f));
            }
			if(Application.loadedLevelName != "Game")
			{
				ChangeSceneGUI("Game", GUIType.InGame, callback);
			}
			else
			{
				ChangeGUI(GUIType.InGame, callback);
			}
			break;
		case GameState.Paused:
			if(GUIAnimationState.Showing == moneyDisplay.animationState || GUIAnimationState.Shown == moneyDisplay.animationState)
			{
                StartCoroutine(moneyDisplay.FadeOutCoroutine(0.5f));
			}
			ChangeGUI(GUIType.Options, callback);
			break;
		case GameState.PreGameOver:
			// PreGameOver changes nothing here; GameOver is the state that shows the PreGameOver
			// screen.
			break;
		case GameState.GameOver:
			if(GUIAnimationState.Shown != moneyDisplay.animationState && GUIAnimationState.Showing != moneyDisplay.animationState)
			{
                StartCoroutine(moneyDisplay.FadeInCoroutine(0.5f));
			}
			SoundManager.instance.PlayMenuMusic(0);
			ChangeGUI(GUIType.PreGameOver, callback);
			break;
		case GameState.CharaSelection:
			SoundManager.instance.PlayMenuMusic(0);

			if(GUIAnimationState.Showing == moneyDisplay.animationState || GUIAnimationState.Shown == moneyDisplay.animationState)
			{
                StartCoroutine(moneyDisplay.FadeOutCoroutine(0.5f));
			}
			// Character selection and the spin always load their own scene, even when it is
			// already loaded.
			ChangeSceneGUI("CharaSelection", GUIType.CharaSelection, callback);
			break;
		case GameState.CharaSpin:
			SoundManager.instance.PlayMenuMusic(0);

			if(GUIAnimationState.Shown != moneyDisplay.animationState && GUIAnimationState.Showing != moneyDisplay.animationState)
			{
                StartCoroutine(moneyDisplay.FadeInCoroutine(0.5f));
			}
			ChangeSceneGUI("CharaWinScene", GUIType.CharaSpin, callback);
			break;
		case GameState.CharaWon:
			if(GUIAnimationState.Showing == moneyDisplay.animationState || GUIAnimationState.Shown == moneyDisplay.animationState)
			{
                StartCoroutine(moneyDisplay.FadeOutCoroutine(0.5f));
			}
			ChangeGUI(GUIType.CharaWin, callback);
			break;
		default:
			break;
		}
	}

	IEnumerator SplashFadeOut(float time)
	{
		float percent = 0;
		float elapsed = 0;

		// The flag is never cleared, so FadeSplash starts the fade at most once, even after the
		// splash is hidden.
		_splashFading = true;

		while(percent < 1)
		{
			// Yielding first keeps full opacity for one frame. Alpha then falls linearly, so with
			// time 1 it is 0.5 after half a second.
			yield return null;
			elapsed += Time.deltaTime;
			percent = Mathf.Clamp01(elapsed / time);

			Color newColor = splash.color;
			newColor.a = Mathf.Lerp(1, 0, percent);
			splash.color = newColor;
		}

		splash.gameObject.SetActive(false);
	}

	public void FadeSplash()
	{
		if(!_splashFading)
		{
			StartCoroutine(SplashFadeOut(1));
		}
	}
}
