/*
 * Shows character models in a horizontal strip that the player drags or flicks, and keeps the one
 * in the centre as the selection. Start creates one model per store product, then the locked
 * placeholders, as children of this transform spaced charaDistance apart, so moving the parent
 * scrolls them all. Drag events move the parent or set _velocity, which LateUpdate slows down and
 * applies; when the selected model leaves the centre window, UpdateSelectedChara picks the new one
 * and refreshes the label and action button. The Play button starts a rewarded ad or a purchase,
 * and _waitingForAdReward or _waitingForBuyChar blocks further actions until the matching callback
 * refreshes materials, labels and the owned count.
 */
using System;
using BxLib.BxAds;
using BxLib.Sound;
using BxLib.Store;
using BxLib.Util;
using UnityEngine;

public class CarouselController : MonoBehaviour, IBXListener
{
    /// <summary>
    /// Product models come first, in the same order as _charaProducts, followed by locked
    /// placeholders. So any index below _charaProducts.Length maps to a product, and that is why so
    /// many checks compare selectedIndex against that length.
    /// </summary>
    private Transform[] _characters;
    private Product[] _charaProducts;
    /// <summary>
    /// Index into _characters of the model treated as centred. Start sets it and
    /// UpdateSelectedChara changes it, and scaling, snapping and the action button all follow it.
    /// </summary>
    public int selectedIndex;
    private int boughtCount;
    private GameObject textName;
    private GameObject textUnlocked;
    /// <summary>
    /// True only while every bought product is equipped. Start, OnCharacterRelease and the
    /// SelectAll button keep it up to date.
    /// </summary>
    private bool allSelected;
    /// <summary>
    /// When set, LateUpdate starts SnapPosition once the fling speed has dropped below minVelocity.
    /// </summary>
    public bool snapPosition;

    private Camera _mainCamera;
    private CharLabelController _charaLabel;
    private AdRewardController adRewardUI;

    /// <summary>
    /// Stops LateUpdate from starting a second snap while one is running. It is cleared when
    /// SnapPosition ends or when a new drag starts.
    /// </summary>
    private bool _snapping;

    [SerializeField] private GameObject marcadorPrefab;

    [SerializeField] private Material desaturatedMaterial;
    [SerializeField] private Material baseMaterial;

    [SerializeField] private Color lockedColor1;
    [SerializeField] private Color lockedColor2;
    [SerializeField] private Color unlockedColor1;
    [SerializeField] private Color unlockedColor2;
    private string initialSelectedName;
    /// <summary>
    /// Scroll speed in world units per second along transform.right, with the sign giving the
    /// direction. LateUpdate limits its size to 9.
    /// </summary>
    public float _velocity;
    private bool _isDragging;
    private Coroutine snapRoutine;

    /// <summary>
    /// A release counts as a tap only if it lands on this same object. OnDragMoved clears it once
    /// the finger has moved more than 0.2 units.
    /// </summary>
    private GameObject _lastCharacterPressed;

    /// <summary>
    /// While either flag is set, Home does nothing and no new ad or purchase can start.
    /// </summary>
    private bool _waitingForAdReward;
    private bool _waitingForBuyChar;

    /// <summary>
    /// These are captured when the action starts, so the callbacks act on that character even if
    /// the player scrolls while it is pending.
    /// </summary>
    private string _adCharaName = string.Empty;
    private string _purchasedCharaName = string.Empty;
    private int _purchasedCharaIndex = -1;

    private Color darkGrey = new Color(0.22f, 0.22f, 0.22f);
    private Color blackGrey = new Color(0.05f, 0.05f, 0.05f);

    /// <summary>
    /// Speed lost per second while not dragging. For example, a flick at 3 units/s stops after
    /// about 3 / 5.5 ≈ 0.55 s.
    /// </summary>
    private float _drag = 5.5f;
    private float minDistance = 5f;
    public float minVelocity = 0.02f;
    public float selectedScale = 0.85f;
    public float notSelectedScale = 0.55f;
    public float charaDistance = 0.8f;
    /// <summary>
    /// Awake overwrites this with charaDistance / 2.
    /// </summary>
    public float halfDist = 0.4f;
    private float snapTime = 0.3f;

    /// <summary>
    /// The other ad-closed handlers are empty; only the rewarded close does anything here.
    /// </summary>
    void IBXListener.onAdLoadClosed()
    {
    }

    void IBXListener.onAdExitClosed()
    {
    }

    void IBXListener.onAdWinClosed()
    {
    }

    void IBXListener.onAdLoseClosed()
    {
    }

    /// <summary>
    /// This runs after any rewarded ad closes. The reward is applied only when GetAdReward returns
    /// 1, the code set by SetAdReward(1) before the ad was shown; the buttons are refreshed and the
    /// wait flag is cleared in every case.
    /// </summary>
    void IBXListener.onAdRewardedClosed()
    {
        // The time is stored before the reward is checked, so the charSelectionAdTime cooldown
        // restarts whether or not the reward was granted.
        PrefsManager.instance.lastCharSelectAdTime = DateTime.Now;

        int response = BxAds.GetInstance().GetAdReward();
        if (response == 1)
        {
            GUIManager.instance.ShowPrize(1, _adCharaName, false, "Video_reward");

            // Every label is refreshed, but only the model whose name matches _adCharaName
            // switches to the full-colour material.
            foreach (Transform character in _characters)
            {
                CharaSprite charaSprite = character.GetComponent<CharaSprite>();
                if (charaSprite != null)
                {
                    charaSprite.UpdateLabel();
                }

                if (character.name == _adCharaName)
                {
                    MeshRenderer charaMesh = character.GetComponentInChildren<MeshRenderer>();
                    charaMesh.sharedMaterial = baseMaterial;
                }
            }
        }

        // Picks the button code: 1 if the centred character is bought, 2 if it is unbought and
        // ad-eligible, otherwise 0 for an unbought product or 10 for a placeholder. Unlike Start,
        // this chain does not check the cooldown.
        bool boughtSelected = selectedIndex < _charaProducts.Length && _charaProducts[selectedIndex].IsBought();
        bool adSelected = PrefsManager.instance.AdCharactersAvailable.Contains(_characters[selectedIndex].name) &&
                          !boughtSelected && BxAds.GetInstance().IsRewardedAdAvailableToShow();
        if (boughtSelected)
        {
            CharaSelectController.SetButton(1);
        }
        else if (adSelected)
        {
            CharaSelectController.SetButton(2);
        }
        else
        {
            CharaSelectController.SetButton(selectedIndex < _charaProducts.Length ? 0 : 10);
        }

        // The count comes from the store because boughtCount is only filled in Start.
        _charaLabel.UpdateCharCount(SnakeStore.instance.GetCharacterOwnedCount(), _charaProducts.Length);
        _waitingForAdReward = false;
    }

    private void Awake()
    {
        // This camera turns drag positions from screen space into world space in the drag
        // handlers.
        _mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        _charaLabel = FindObjectOfType<CharLabelController>();
        _lastCharacterPressed = null;
        _snapping = false;

        // With the default charaDistance of 0.8 this gives 0.4, the same half-width as the (-0.4,
        // 0.4] centre window used throughout.
        halfDist = charaDistance / 2;
    }

    private void Start()
    {
        PrefsManager.instance.MarkUITutorials(UITutorialFlags.CharaSelect);

        // Initialize the list of characters
        _charaProducts = SnakeStore.instance.GetAllCharaProducts();
        // The array holds every product plus every locked prefab. The second loop continues
        // filling it from index i.
        _characters = new Transform[_charaProducts.Length + PrefabList.instance.GetLockedCharacters().Count];
        initialSelectedName = PrefsManager.instance.GetSelectedChar();

        allSelected = true;
        boughtCount = 0;
        bool firstAdSelection = false;
        // The cooldown has passed once the current time reaches the last ad time plus
        // charSelectionAdTime minutes. For example, five minutes after an ad with a five-minute
        // setting.
        bool adCooldownPassed = DateTime.Now >= PrefsManager.instance.lastCharSelectAdTime.AddMinutes(PrefsManager.instance.charSelectionAdTime);

        int i = 0;
        for (i = 0; i < _charaProducts.Length; i++)
        {
            // Create the character
            _characters[i] = Instantiate(PrefabList.instance.GetCharacter(_charaProducts[i].name)).GetComponent<Transform>();
            _characters[i].name = _charaProducts[i].name;
            _characters[i].parent = transform;
            // Models are laid out along local x. For example, index 3 sits at 3 × 0.8 = 2.4.
            _characters[i].localPosition = Vector3.right * i * charaDistance;

            _characters[i].localScale = Vector3.one * notSelectedScale;
            _characters[i].rotation = Quaternion.Euler(0, 220, 0);

            Destroy(_characters[i].GetComponentInChildren<Animator>());
            _characters[i].gameObject.AddComponent<CharaSprite>().spritePrefab = marcadorPrefab;

            // Once the cooldown has passed, the first unbought ad-eligible product takes the
            // selection and stops further checks. Trace: the saved character at index 0 sets
            // selectedIndex to 0, then an ad character at index 2 sets it to 2, so the ad
            // character wins. Before the cooldown, only the saved name decides.
            if (adCooldownPassed)
            {
                if (firstAdSelection == false)
                {
                    bool adAvailable = !_charaProducts[i].IsBought() && BxAds.GetInstance().IsRewardedAdAvailableToShow() && PrefsManager.instance.AdCharactersAvailable.Contains(_characters[i].name);
                    if (adAvailable)
                    {
                        selectedIndex = i;
                        firstAdSelection = true;
                    }
                    else if (_characters[i].name == initialSelectedName)
                    {
                        selectedIndex = i;
                    }
                }
            }
            else
            {
                if (_characters[i].name == initialSelectedName)
                {
                    selectedIndex = i;
                }
            }

            // The parent has not been moved yet, so this sets a provisional name. It is
            // overwritten once the carousel is positioned below.
            if (_characters[i].position.x > -0.4f && _characters[i].position.x <= 0.4f)
            {
                _charaLabel.UpdateCharName(_characters[i].name);
            }

            MeshRenderer charaMesh = _characters[i].GetComponentInChildren<MeshRenderer>();
            charaMesh.receiveShadows = false;

            // Bought models use the full material and are counted. allSelected stays true only
            // while each bought product is equipped. Unbought models get the desaturated material.
            if (_charaProducts[i].IsBought())
            {
                boughtCount++;
                allSelected = allSelected && _charaProducts[i].equipped;
                charaMesh.sharedMaterial = baseMaterial;
            }
            else
            {
                charaMesh.sharedMaterial = desaturatedMaterial;
            }
        }

        foreach (GameObject lockedChara in PrefabList.instance.GetLockedCharacters())
        {
            // All placeholders are given the same localised name. They get no CharaSprite and keep
            // their prefab scale until UpdateCharaScale runs.
            _characters[i] = Instantiate(lockedChara).transform;
            _characters[i].name = BxAds.GetInstance().GetLanguageValue("comingSoon");
            _characters[i].parent = transform;
            _characters[i].localPosition = Vector3.right * i * charaDistance;
            _characters[i].rotation = Quaternion.Euler(0, 220, 0);

            Destroy(_characters[i].GetComponentInChildren<Animator>());

            MeshRenderer charaMesh = _characters[i].GetComponentInChildren<MeshRenderer>();
            charaMesh.receiveShadows = false;

            charaMesh.sharedMaterial = desaturatedMaterial;
            // Accessing .material gives this renderer its own material instance, so the dark tint
            // applies to this model only.
            charaMesh.material.color = blackGrey;
            i++;
        }

        // Position the character correctly
        Vector3 newPosition = transform.position;
        // Shifts the parent left by the selected model's local x so that model lands at the
        // centre. The result is then clamped between -(childCount−1)·charaDistance and 0. Example:
        // 10 children at 0.8 allows −7.2 to 0, and index 4 moves the parent by −3.2.
        newPosition += transform.right * -_characters[selectedIndex].localPosition.x;
        newPosition.x = Mathf.Clamp(newPosition.x, -(transform.childCount - 1) * charaDistance, 0f);
        transform.position = newPosition;
        _charaLabel.UpdateCharName(_characters[selectedIndex].name);

        _charaLabel.UpdateCharCount(boughtCount, _charaProducts.Length);

        // Initiate scrolling
        _velocity = 0.0f;
        _isDragging = false;

        // Same decision as UpdateSelectedChara. An ad-eligible character gets code 2 if the
        // cooldown has passed and 3 if not.
        bool boughtSelected = selectedIndex < _charaProducts.Length ? _charaProducts[selectedIndex].IsBought() : false;
        bool adSelected = PrefsManager.instance.AdCharactersAvailable.Contains(_characters[selectedIndex].name) &&
                          !boughtSelected && BxAds.GetInstance().IsRewardedAdAvailableToShow() && !_waitingForAdReward;
        if (boughtSelected)
        {
            CharaSelectController.SetButton(1);
        }
        else if (adSelected)
        {
            if (adCooldownPassed)
            {
                CharaSelectController.SetButton(2);
            }
            else
            {
                CharaSelectController.SetButton(3);
            }
        }
        else if (selectedIndex < _charaProducts.Length)
        {
            CharaSelectController.SetButton(0);
        }
        else
        {
            CharaSelectController.SetButton(10);
        }

        // An empty price string causes a connection check, and prices are refreshed only if that
        // check succeeds.
        if (SnakeStore.instance.charTokenProduct.priceValue == string.Empty)
        {
            SnakeStore.instance.CheckConnection((result) =>
            {
                if (result)
                {
                    SnakeStore.instance.CheckPrices(0f);
                }
            });
        }
    }

    private void OnEnable()
    {
        DragEventManager.DragEnded += OnDragEnded;
        DragEventManager.DragMoved += OnDragMoved;
        DragEventManager.DragStart += OnDragStarted;
        CharaSelectController.OnCharacterRelease += OnCharacterRelease;
        CharaSelectController.OnCharacterPressed += OnCharacterPressed;
        CharaSelectController.OnButtonPressed += OnButtonPressed;

        // Registers for the ad-closed callbacks, including onAdRewardedClosed, and OnDisable
        // removes this again.
        BxAds.GetInstance().AddListener(this);
    }

    private void OnDisable()
    {
        // Any exception while unsubscribing is swallowed.
        try
        {
            DragEventManager.DragEnded -= OnDragEnded;
            DragEventManager.DragMoved -= OnDragMoved;
            DragEventManager.DragStart -= OnDragStarted;
            CharaSelectController.OnButtonPressed -= OnButtonPressed;
            CharaSelectController.OnCharacterRelease -= OnCharacterRelease;
            CharaSelectController.OnCharacterPressed -= OnCharacterPressed;

            BxAds.GetInstance().RemoveListener(this);
        }
        catch
        {
        }
    }

    private void LateUpdate()
    {
        // Speed and direction are handled separately so that drag lowers the speed toward zero in
        // either direction. Example: −2 with a 0.02 s step becomes 2 − 0.11 = 1.89, which is
        // stored as −1.89.
        float sign = Mathf.Sign(_velocity);
        float velocity = Mathf.Abs(_velocity);

        if (!_isDragging)
        {
            velocity -= _drag * Time.smoothDeltaTime;
        }

        velocity = Mathf.Clamp(velocity, 0, 9f);

        _velocity = velocity * sign;

        // The parent only moves by momentum while not dragging and at least minVelocity. Below
        // that, a snap starts if it is enabled, none is running and the selected model is off
        // zero.
        if (!_isDragging)
        {
            if (velocity >= minVelocity)
            {
                Vector3 newPosition = transform.position;

                newPosition += transform.right * _velocity * Time.smoothDeltaTime;

                newPosition.x = Mathf.Clamp(newPosition.x, -(transform.childCount - 1) * charaDistance, 0);

                transform.position = newPosition;
            }
            else if (snapPosition && !_snapping)
            {
                if (_characters[selectedIndex].position.x != 0)
                {
                    snapRoutine = StartCoroutine(SnapPosition(snapTime));
                }
            }
        }

        // When the selected model leaves the (-0.4, 0.4] window, another model may now be centred.
        // Scales are eased every frame after that.
        if (_characters[selectedIndex].position.x <= -0.4 || _characters[selectedIndex].position.x > 0.4)
        {
            UpdateSelectedChara();
        }

        UpdateCharaScale();
    }

    private System.Collections.IEnumerator SnapPosition(float snapTime)
    {
        _snapping = true;

        float snapPercent = 0f;
        float elapsed = 0f;
        // The direction is read once, from the leftover velocity when the snap starts.
        float direction = _velocity;

        Vector3 inicialPosition = transform.position;
        Vector3 newPosition = transform.position;
        var selectedCharaX = _characters[selectedIndex].position.x;

        // Moving left past 0.75·halfDist (−0.3 at default) targets the next index, and moving
        // right past +0.3 targets the previous one. Otherwise the current model is re-centred. The
        // target parent x is −index·charaDistance, so index 2 at 0.8 gives −1.6.
        if (direction < 0)
        {
            if (selectedCharaX < -halfDist * 0.75f)
            {
                int newIndex = Mathf.Clamp(selectedIndex + 1, 0, _characters.Length);
                newPosition.x = -(newIndex * charaDistance);
            }
            else
            {
                newPosition.x = -selectedIndex * charaDistance;
            }
        }
        else if (direction > 0)
        {
            if (selectedCharaX > halfDist * 0.75f)
            {
                int newIndex = Mathf.Clamp(selectedIndex - 1, 0, _characters.Length);
                newPosition.x = -(newIndex * charaDistance);
            }
            else
            {
                newPosition.x = -selectedIndex * charaDistance;
            }
        }
        else
        {
            newPosition.x = -selectedIndex * charaDistance;
        }

        // Eases from the start position to the target once per end of frame, using elapsed time
        // over snapTime, until the eased value reaches 1.
        while (snapPercent < 1f)
        {
            yield return new WaitForEndOfFrame();

            elapsed += Time.deltaTime;
            snapPercent = Interpolate.EaseOutSine(0, 1, elapsed, snapTime);

            transform.position = Vector3.Lerp(inicialPosition, newPosition, snapPercent);
        }

        _snapping = false;
    }

    private void UpdateSelectedChara()
    {
        // At the last model moving left, or the first moving right, there is no neighbour to take
        // over, so the selection stays put.
        if ((selectedIndex >= _characters.Length - 1 &&
             _characters[selectedIndex].position.x <= 0.4f) || // Last character when changing page to right
            (selectedIndex <= 0 && _characters[selectedIndex].position.x >= -0.4f) // First character changing page to left
        )
        {
            return;
        }

        SoundManager.instance.PlayUI((int)UISounds.ScrollChange);

        // The scroll sound plays before the scan. The first model found in the window becomes the
        // selection, and if none is inside, the selection stays unchanged.
        for (int i = 0; i < _characters.Length; i++)
        {
            if (_characters[i].position.x > -0.4f && _characters[i].position.x <= 0.4f)
            {
                selectedIndex = i;
                _charaLabel.UpdateCharName(_characters[i].name);
                bool boughtSelected = selectedIndex < _charaProducts.Length ? _charaProducts[selectedIndex].IsBought() : false;
                bool adSelected = PrefsManager.instance.AdCharactersAvailable.Contains(_characters[i].name) &&
                                  !boughtSelected && BxAds.GetInstance().IsRewardedAdAvailableToShow() &&
                                  !_waitingForAdReward;
                bool adCooldownPassed =
                    DateTime.Now >=
                    PrefsManager.instance.lastCharSelectAdTime.AddMinutes(PrefsManager.instance
                        .charSelectionAdTime);
                if (boughtSelected)
                {
                    CharaSelectController.SetButton(1);
                    // Both name objects are looked up by name on each change: white for a bought
                    // character, lockedColor1 and lockedColor2 otherwise.
                    GameObject.Find("CharaName").GetComponent<MeshRenderer>().material.color = Color.white;
                    GameObject.Find("CharaName 2").GetComponent<MeshRenderer>().material.color = Color.white;
                }
                else
                {
                    GameObject.Find("CharaName").GetComponent<MeshRenderer>().material.color = lockedColor1;
                    GameObject.Find("CharaName 2").GetComponent<MeshRenderer>().material.color = lockedColor2;
                    if (adSelected)
                    {
                        if (adCooldownPassed)
                        {
                            CharaSelectController.SetButton(2);
                        }
                        else
                        {
                            CharaSelectController.SetButton(3);
                        }
                    }
                    else if (selectedIndex < _charaProducts.Length)
                    {
                        CharaSelectController.SetButton(0);
                    }
                    else
                    {
                        CharaSelectController.SetButton(10);
                    }
                }

                return;
            }
        }
    }

    private void PlaySelectedCharaSound()
    {
        _characters[selectedIndex].GetComponent<SoundList>().PlaySelected();
    }

    private void UpdateCharaScale()
    {
        for (int i = 0; i < _characters.Length; i++)
        {
            float scale;
            if (i == selectedIndex)
            {
                scale = selectedScale;
            }
            else
            {
                scale = notSelectedScale;
            }

            // Each scale component moves 4 units per second toward its target. For example, 0.55 →
            // 0.85 takes 0.3 / 4 = 0.075 s.
            _characters[i].localScale = Vector3.MoveTowards(_characters[i].localScale, Vector3.one * scale, 4f * Time.deltaTime);
        }
    }

    private void OnCharacterPressed(GameObject chara)
    {
        // Presses are ignored in the Tutorial state, so no release can count as a tap there.
        if (GameStateManager.instance.state != GameState.Tutorial)
        {
            _lastCharacterPressed = chara;
        }
    }

    private void OnCharacterRelease(GameObject chara)
    {
        if (chara == _lastCharacterPressed)
        {
            SoundManager.instance.PlayUI((int)UISounds.CharaSelectedChange);

            // The product is looked up as "char" plus the model name. Only a bought product
            // toggles its equipped flag, but the label is refreshed either way.
            Product char_product = SnakeStore.instance.FindProduct("char" + chara.name);
            if (char_product != null && char_product.IsBought())
            {
                var newSelected = !char_product.equipped;
                char_product.equipped = newSelected;
                // Unequipping always breaks "all selected". Equipping recomputes the flag over
                // every bought product.
                if (!newSelected)
                {
                    allSelected = false;
                }
                else
                {
                    allSelected = true;
                    foreach (Product product in _charaProducts)
                    {
                        if (product.IsBought())
                        {
                            allSelected = allSelected && product.equipped;
                        }
                    }
                }
            }

            CharaSprite charaSprite = chara.GetComponent<CharaSprite>();
            if (charaSprite != null)
            {
                charaSprite.UpdateLabel();
            }
        }
    }

    private void OnDragStarted(Vector2 position)
    {
        _isDragging = true;
        // Stops any running snap so the drag takes control of the position.
        if (snapRoutine != null)
        {
            StopCoroutine(snapRoutine);
        }

        _snapping = false;
    }

    private void OnDragEnded(Vector2 startPos, Vector2 lastPos, Vector2 currPos, float deltaTime)
    {
        // Get the worldposition of the touch positions
        Vector3 currPosition = _mainCamera.ScreenToWorldPoint(currPos);
        Vector3 lastPosition = _mainCamera.ScreenToWorldPoint(lastPos);
        Vector3 startPosition = _mainCamera.ScreenToWorldPoint(startPos);

        // The speed is the total x displacement divided by the drag duration. If the last frame
        // moved, it is scaled by that frame's speed. Example: 1.0 unit over 0.5 s gives 2; a last
        // delta of 0.05 over a 0.02 s frame multiplies it by 2.5, giving 5, which LateUpdate then
        // limits to 9.
        float delta = currPosition.x - lastPosition.x;
        float velocity = currPosition.x - startPosition.x;

        _isDragging = false;

        if (delta != 0)
        {
            _velocity = (velocity / deltaTime) * (Mathf.Abs(delta) / Time.deltaTime);
        }
        else
        {
            _velocity = velocity / deltaTime;
        }
    }

    private void OnDragMoved(Vector2 startPos, Vector2 lastPos, Vector2 currPos, float deltaTime)
    {
        // Get the worldposition of the touch positions
        Vector3 currPosition = _mainCamera.ScreenToWorldPoint(currPos);
        // Zeroing z makes the tap-cancel distance measure movement in the screen plane only.
        currPosition.z = 0;
        Vector3 lastPosition = _mainCamera.ScreenToWorldPoint(lastPos);
        lastPosition.z = 0;
        Vector3 startPosition = _mainCamera.ScreenToWorldPoint(startPos);
        startPosition.z = 0;

        var distance = Vector3.Distance(startPosition, currPosition);
        if (distance > 0.2f)
        {
            _lastCharacterPressed = null;
        }

        var delta = currPosition.x - lastPosition.x;

        // Move the transform of the Carousel
        transform.position += Vector3.right * delta;
    }

    private void OnBuyAllCharsToken(bool success)
    {
        if (success)
        {
            GUIManager.instance.ShowPopUp("inappBoughtSuccessTitle", "inappBoughtSuccessMessage",
                false, 6, null, null, null, -1);

            // On success, every model in _characters gets the full material and a refreshed label.
            foreach (Transform character in _characters)
            {
                CharaSprite charaSprite = character.GetComponent<CharaSprite>();
                if (charaSprite != null)
                {
                    charaSprite.UpdateLabel();
                }

                MeshRenderer charaMesh = character.GetComponentInChildren<MeshRenderer>();
                charaMesh.sharedMaterial = baseMaterial;
            }

            bool boughtSelected = selectedIndex < _charaProducts.Length && _charaProducts[selectedIndex].IsBought();
            bool adSelected = PrefsManager.instance.AdCharactersAvailable.Contains(_characters[selectedIndex].name) &&
                              !boughtSelected && BxAds.GetInstance().IsRewardedAdAvailableToShow();
            if (boughtSelected)
            {
                CharaSelectController.SetButton(1);
            }
            else if (adSelected)
            {
                CharaSelectController.SetButton(2);
            }
            else
            {
                CharaSelectController.SetButton(selectedIndex < _charaProducts.Length ? 0 : 10);
            }
        }

        // The owned count is refreshed and the wait flag is cleared even when the purchase fails.
        _charaLabel.UpdateCharCount(SnakeStore.instance.GetCharacterOwnedCount(), _charaProducts.Length);
        _waitingForBuyChar = false;
    }

    private void OnBuyCharToken(bool success)
    {
        if (success)
        {
            // The prize shows the character that was bought, even if the user scrolled while the
            // purchase was pending.
            GUIManager.instance.ShowPrize(1, _purchasedCharaName, false, "New_char");

            foreach (Transform character in _characters)
            {
                CharaSprite charaSprite = character.GetComponent<CharaSprite>();
                if (charaSprite != null)
                {
                    charaSprite.UpdateLabel();
                }

                // Only the model named _purchasedCharaName switches to the full material.
                if (character.name == _purchasedCharaName)
                {
                    MeshRenderer charaMesh = character.GetComponentInChildren<MeshRenderer>();
                    charaMesh.sharedMaterial = baseMaterial;
                }
            }

            bool boughtSelected = selectedIndex < _charaProducts.Length && _charaProducts[selectedIndex].IsBought();
            bool adSelected = PrefsManager.instance.AdCharactersAvailable.Contains(_characters[selectedIndex].name) &&
                              !boughtSelected && BxAds.GetInstance().IsRewardedAdAvailableToShow();
            if (boughtSelected)
            {
                CharaSelectController.SetButton(1);
            }
            else if (adSelected)
            {
                CharaSelectController.SetButton(2);
            }
            else
            {
                CharaSelectController.SetButton(selectedIndex < _charaProducts.Length ? 0 : 10);
            }
        }

        _charaLabel.UpdateCharCount(SnakeStore.instance.GetCharacterOwnedCount(), _charaProducts.Length);
        _waitingForBuyChar = false;
    }

    private void OnConnectionCheckFinished(bool value)
    {
        // A connection result matters only while a character purchase is pending.
        if (!_waitingForBuyChar)
        {
            return;
        }

        if (!value)
        {
            // A failed check shows an error popup, and the wait flag is cleared from that popup's
            // callback.
            GUIManager.instance.ShowPopUp("connectionErrorTitle", "connectionErrorMessage",
                false, 7,
                (result) => { _waitingForBuyChar = false; }, null, null, -1);
        }
        else
        {
            if (_purchasedCharaIndex >= 0)
            {
                // The purchase uses the index captured when Play was pressed, not the current
                // selection.
                SnakeStore.instance.BuyCharToken(_charaProducts[_purchasedCharaIndex].id, OnBuyCharToken);
            }
        }
    }

    private void OnButtonPressed(CharaSelectController.CharaSelectButtonCode buttonCode)
    {
        switch (buttonCode)
        {
            case CharaSelectController.CharaSelectButtonCode.Home:
                if (_waitingForBuyChar || _waitingForAdReward)
                {
                    return;
                }

                // Only a bought character is saved as the selection; otherwise the previously
                // saved one is kept. The event records the starting and current names.
                if (selectedIndex < _charaProducts.Length && _charaProducts[selectedIndex].IsBought())
                {
                    PrefsManager.instance.SetSelectedChar(_characters[selectedIndex].name);
                }

                PrefsManager.instance.SaveSelectedChar();
                SnakeStore.instance.Save();

                BxAds.GetInstance().SaveEvent("CharSelection", "ChangedChar", initialSelectedName,
                    _characters[selectedIndex].name);

                GameStateManager.instance.ChangeGameState(GameState.MainMenu, null);
                break;
            case CharaSelectController.CharaSelectButtonCode.SelectAll:
                // Sets every bought product's equipped flag to the opposite of allSelected and
                // shows unbought ones as unequipped. It then flips allSelected and shows button 4
                // or 5.
                for (int i = 0; i < _charaProducts.Length; i++)
                {
                    if (_charaProducts[i].IsBought())
                    {
                        _charaProducts[i].equipped = !allSelected;
                        _characters[i].GetComponent<CharaSprite>().UpdateLabel(true, !allSelected);
                    }
                    else
                    {
                        _characters[i].GetComponent<CharaSprite>().UpdateLabel(false, false);
                    }
                }

                allSelected = !allSelected;
                if (allSelected)
                {
                    CharaSelectController.SetButton(4);
                }
                else
                {
                    CharaSelectController.SetButton(5);
                }

                break;
            case CharaSelectController.CharaSelectButtonCode.SelectCurrent:
                break;
            case CharaSelectController.CharaSelectButtonCode.Play:
                // A bought character is saved and play starts. Otherwise, an ad-eligible product
                // shows a rewarded ad if the cooldown has passed and does nothing before then. Any
                // other product starts a purchase through a connection check.
                bool boughtSelected = selectedIndex < _charaProducts.Length && _charaProducts[selectedIndex].IsBought();
                if (boughtSelected)
                {
                    PrefsManager.instance.SetSelectedChar(_characters[selectedIndex].name);
                    PrefsManager.instance.SaveSelectedChar();
                    SnakeStore.instance.Save();

                    BxAds.GetInstance().SaveEvent("CharSelection", "ChangedChar", initialSelectedName,
                        _characters[selectedIndex].name);

                    GameStateManager.instance.ChangeGameState(GameState.InGame, null);
                }
                else if (BxAds.GetInstance().IsRewardedAdAvailableToShow() && !_waitingForAdReward &&
                         selectedIndex < _charaProducts.Length)
                {
                    bool availableAd = PrefsManager.instance.AdCharactersAvailable.Contains(_characters[selectedIndex].name);
                    if (availableAd)
                    {
                        if (DateTime.Now >= PrefsManager.instance.lastCharSelectAdTime.AddMinutes(PrefsManager.instance.charSelectionAdTime))
                        {
                            _adCharaName = _characters[selectedIndex].name;
                            _waitingForAdReward = true;
                            CharaSelectController.SetButton(10);
                            // The reward code 1 is set before the ad is shown, so
                            // onAdRewardedClosed can confirm this reward. Button 10 stays shown
                            // while waiting.
                            BxAds.GetInstance().SetAdReward(1);
                            BxAds.GetInstance().ShowRewardedAd(string.Empty);
                            BxAds.GetInstance().SaveEvent("CharSelection", "RewardedAd", "Character", _adCharaName);
                        }
                    }
                    else
                    {
                        if (!_waitingForBuyChar && !_waitingForAdReward && selectedIndex < _charaProducts.Length)
                        {
                            _purchasedCharaName = _charaProducts[selectedIndex].name;
                            _purchasedCharaIndex = selectedIndex;
                            _waitingForBuyChar = true;
                            SnakeStore.instance.CheckConnection(OnConnectionCheckFinished);
                        }
                    }
                }
                else
                {
                    if (!_waitingForBuyChar && !_waitingForAdReward && selectedIndex < _charaProducts.Length)
                    {
                        _purchasedCharaName = _charaProducts[selectedIndex].name;
                        _purchasedCharaIndex = selectedIndex;
                        _waitingForBuyChar = true;
                        SnakeStore.instance.CheckConnection(OnConnectionCheckFinished);
                    }
                }

                break;
        }
    }
}
