/*
 * Drives the options screen. Each activation syncs control ticks, sound icons and language markers
 * from PrefsManager. Each button writes its setting back, plays a click and refreshes its own
 * markers. Control buttons open an animated panel holding a fresh instance of the tutorial for the
 * chosen scheme, and the other buttons close it. Escape closes the help window if it is open, and
 * otherwise goes back.
 */
using UnityEngine;

public class GUIOptionsController : GuiBehaviour
{
    [SerializeField] private GameObject[] _iOSRestoreButtons;
    [SerializeField] private Transform[] _buttonRows;
    [SerializeField] private Transform _menuBar;
    [SerializeField] private Transform _helpContainer;
    [SerializeField] private GameObject[] _controlTutorials;
    [SerializeField] private GameObject[] _ticks;
    [SerializeField] private GameObject[] _sound;
    [SerializeField] private GameObject[] _lang;
    [SerializeField] private GameObject _helpWindow;

	private GameObject _lastTutorial;
	private Animator animator;

	private bool restoringPurchases;

    private void Awake()
    {
        // Every restore button and each child named webIcon is destroyed on load.
        // GetComponentsInChildren without includeInactive skips inactive children, and Destroy
        // takes effect at frame end, so the loop's array stays valid.
        foreach (var button in _iOSRestoreButtons)
        {
            Destroy(button);
        }

        foreach (var child in GetComponentsInChildren<Transform>())
        {
            if (child.name.Equals("webIcon"))
            {
                Destroy(child.gameObject);
            }
        }


		animator = GetComponent<Animator>();
    }

    public override void SetGuiActive(bool value)
    {
        base.SetGuiActive(value);

        if (value)
        {
            int control = PrefsManager.instance.GetControl();

            // Tick i is shown only when it equals the stored control index; an index past the
            // array's end leaves all ticks hidden.
            for (int i = 0; i < _ticks.Length; i++)
            {
                _ticks[i].SetActive(i == control);
            }

            bool sound = PrefsManager.instance.GetSound();
            _sound[0].SetActive(sound);
            _sound[1].SetActive(!sound);

            int lang = PrefsManager.instance.GetLanguage();

            for (int i = 0; i < _lang.Length; i++)
            {
                _lang[i].SetActive(i == lang);
            }

            _helpWindow.SetActive(false);

            // Every opening starts with the control panel closed and no tutorial instance.
            MoveDown();
        }
    }

	private void MoveUp()
	{
		animator.SetBool("ControlPanelOpen", true);

		// Only one tutorial instance exists at a time: the previous one is destroyed before the
		// next is made.
		if (_lastTutorial != null)
		{
			Destroy(_lastTutorial);
		}

		// The stored control index picks the prefab, so _controlTutorials needs an entry for every
		// value these buttons store, 0 to 4.
		_lastTutorial = Instantiate(_controlTutorials[PrefsManager.instance.GetControl()]);
		// Setting parent keeps the world transform, so local position, rotation and scale are
		// reset afterwards to sit exactly on the container.
		_lastTutorial.transform.parent = _helpContainer;
		_lastTutorial.transform.localPosition = Vector3.zero;
		_lastTutorial.transform.localRotation = Quaternion.identity;
		_lastTutorial.transform.localScale = Vector3.one;
	}

	private void MoveDown()
	{
		animator.SetBool("ControlPanelOpen", false);
		if (_lastTutorial != null)
		{
			Destroy(_lastTutorial);
		}
	}

	private void bt_control1_OnClick()
	{
		SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_1);

		PrefsManager.instance.SetControl(0);

		for (int i = 0; i < _ticks.Length; i++)
		{
			_ticks[i].SetActive(i == 0);
		}

		MoveUp();
	}

	private void bt_control2_OnClick()
	{
		SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_1);

		PrefsManager.instance.SetControl(1);

		for (int i = 0; i < _ticks.Length; i++)
		{
			_ticks[i].SetActive(i == 1);
		}

		MoveUp();
	}

	private void bt_control3_OnClick()
	{
		SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_1);

		PrefsManager.instance.SetControl(2);

		for (int i = 0; i < _ticks.Length; i++)
		{
			_ticks[i].SetActive(i == 2);
		}

		MoveUp();
    }

    private void bt_control4_OnClick()
    {
        SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_1);

        int selection = PrefsManager.instance.GetControl();

        // Toggles between schemes 3 and 4: from 4 it goes to 3, and from any other value to 4. For
        // example, presses starting at 1 give 4, then 3, then 4.
        if (selection == 4)
        {
            selection = 3;
            PrefsManager.instance.SetControl(3);
        }
        else
        {
            selection = 4;
            PrefsManager.instance.SetControl(4);
        }

        for (int i = 0; i < _ticks.Length; i++)
        {
            _ticks[i].SetActive(i == selection);
        }

        MoveUp();
    }

    private void bt_sound_OnClick()
    {
        bool sound = !PrefsManager.instance.GetSound();

        PrefsManager.instance.SetSound(sound);

        _sound[0].SetActive(sound);
        _sound[1].SetActive(!sound);

        if (sound)
        {
            SoundManager.instance.PlayMusic();
        }
        else
        {
            SoundManager.instance.StopMusic();
        }

        MoveDown();

        SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_1);
    }

    private void bt_language_OnClick()
    {
        SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_1);

        int lang = PrefsManager.instance.GetLanguage() + 1;
        PrefsManager.instance.SetLanguage(lang);

        // The value is read back instead of using lang + 1, so the markers show whatever
        // SetLanguage actually stored.
        lang = PrefsManager.instance.GetLanguage();

        for (int i = 0; i < _lang.Length; i++)
        {
            _lang[i].SetActive(i == lang);
        }

        MoveDown();
    }

    private void bt_help_OnClick()
    {
        SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_1);
        _helpWindow.SetActive(true);
        MoveDown();
    }

	private void bt_quality_OnClick()
	{
		SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_1);

		int currentQualityLevel = QualitySettings.GetQualityLevel();
		// Cycles through quality levels. With six levels, indices 0 to 4 step up by one and 5
		// wraps to 0. The true argument also applies expensive changes.
		int maxQualityLevel = QualitySettings.names.Length - 1;

		if (currentQualityLevel < maxQualityLevel)
		{
			QualitySettings.IncreaseLevel(true);
		}
		else
		{
			QualitySettings.SetQualityLevel(0, true);
		}

		MoveDown();
    }

    private void bt_back_OnClick()
    {
		// Back does nothing while restoringPurchases is true.
		if(restoringPurchases) return;

        SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);
        MoveDown();
        GameStateManager.Back();
    }

    void OnEscapeKeyDown()
    {
        // Ignored while input is inactive or any popup is up; an open help window is closed first,
        // before leaving the screen.
        if (inputActive && !GUIManager.instance.isAnyPopupShowing)
        {
            if (!_helpWindow.activeSelf)
            {
                bt_back_OnClick();
            }
            else
            {
                bt_close_help_OnClick();
            }
        }
    }

    private void bt_close_help_OnClick()
    {
        SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);
        _helpWindow.SetActive(false);
    }

	private void bt_restore_purchases_OnClick()
	{
	}
}
