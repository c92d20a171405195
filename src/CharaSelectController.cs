using System;
using UnityEngine;

/// <summary>
/// The character-selection screen (GUIType.CharaSelection). Its GuiController sends the bottom
/// buttons' clicks here, which go out as OnButtonPressed; touches on the carousel's characters go
/// out as OnCharacterPressed/OnCharacterRelease. SetButton shows the bottom button that fits the
/// selected character.
/// </summary>
public class CharaSelectController : GuiBehaviour
{
    public enum CharaSelectButtonCode
    {
        Home,
        SelectAll,
        SelectCurrent,
        Play
    }

    public static event Action<GameObject> OnCharacterPressed;
    public static event Action<GameObject> OnCharacterRelease;
    public static event Action<CharaSelectButtonCode> OnButtonPressed;

    private static CharaSelectController _instance;

    /// <summary>
    /// Looks of the play button by SetButton state: 0 buy, 1 play (owned), 2 watch an ad, 3 ad on
    /// cooldown. Any other state (10: a locked character, or an ad already pending) shows none,
    /// since Play does nothing then.
    /// </summary>
    [SerializeField]
    private GameObject[] _playButtons;
    [SerializeField]
    private GameObject _selectAllOn;
    [SerializeField]
    private GameObject _selectAllOff;
    /// <summary>
    /// Layers of the carousel characters' colliders.
    /// </summary>
    [SerializeField]
    private LayerMask _characterMask;

    private Camera _mainCamera;

    /// <summary>
    /// Taps count only once the screen has faded in and while no popup covers it.
    /// </summary>
    private bool acceptsInput
    {
        get { return inputActive && !GUIManager.instance.isAnyPopupShowing; }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static void SetButton(int buttonState)
    {
        if (_instance == null)
        {
            return;
        }

        // 4 and 5 are the select-all toggle (all equipped or not); the play button keeps its look.
        if (buttonState == 4 || buttonState == 5)
        {
            _instance._selectAllOn.SetActive(buttonState == 4);
            _instance._selectAllOff.SetActive(buttonState == 5);
            return;
        }

        for (int i = 0; i < _instance._playButtons.Length; i++)
        {
            _instance._playButtons[i].SetActive(i == buttonState);
        }
    }

    private void Update()
    {
        if (!acceptsInput || Input.touchCount == 0)
        {
            return;
        }

        // The carousel pairs a press with the release on the same character, and a drag in
        // between cancels the press, so only the ends of a touch are told.
        Touch touch = Input.GetTouch(0);
        if (touch.phase != TouchPhase.Began && touch.phase != TouchPhase.Ended)
        {
            return;
        }

        GameObject chara = CharacterAt(touch.position);
        if (chara == null)
        {
            return;
        }

        if (touch.phase == TouchPhase.Began)
        {
            if (OnCharacterPressed != null)
            {
                OnCharacterPressed(chara);
            }
        }
        else if (OnCharacterRelease != null)
        {
            OnCharacterRelease(chara);
        }
    }

    /// <summary>
    /// The character under a screen point, as the object the carousel placed under itself (named
    /// after its product), or null.
    /// </summary>
    private GameObject CharacterAt(Vector2 screenPosition)
    {
        // The characters are seen through the scene's "Main Camera", the camera the carousel
        // converts drags with; it is found again after each scene load.
        if (_mainCamera == null)
        {
            GameObject cameraGo = GameObject.Find("Main Camera");
            if (cameraGo == null)
            {
                return null;
            }
            _mainCamera = cameraGo.GetComponent<Camera>();
        }

        RaycastHit hit;
        if (!Physics.Raycast(_mainCamera.ScreenPointToRay(screenPosition), out hit, Mathf.Infinity, _characterMask))
        {
            return null;
        }

        // The collider may sit on a part of the model, below the character object itself.
        Transform chara = hit.collider.transform;
        while (chara.parent != null && chara.parent.GetComponent<CarouselController>() == null)
        {
            chara = chara.parent;
        }
        return chara.parent != null ? chara.gameObject : null;
    }

    private void Press(CharaSelectButtonCode buttonCode)
    {
        if (acceptsInput && OnButtonPressed != null)
        {
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);
            OnButtonPressed(buttonCode);
        }
    }

    // BUTTON EVENTS        ------------------------------
    private void bt_home_OnClick()
    {
        Press(CharaSelectButtonCode.Home);
    }

    private void bt_select_all_OnClick()
    {
        Press(CharaSelectButtonCode.SelectAll);
    }

    private void bt_play_OnClick()
    {
        Press(CharaSelectButtonCode.Play);
    }

    // INPUT        ------------------------------
    private void OnEscapeKeyDown()
    {
        bt_home_OnClick();
    }
}
