/*
 * Drives the game-over screen. Activation does several things in order: it registers for ad
 * callbacks, rolls whether a character ad offer may appear, and loads the last and best scores. It
 * then sets the font and best-score label, decides which ad offers are live and lays out the
 * buttons. Finally it starts the score count-up in HighscoreController. When the count-up
 * finishes, OnScoreFinished enables input and chooses which daily reward, unlock, rating popup or
 * alert to show. A rewarded ad is requested by a button that stores 0 (coins) or 1 (character) as
 * the ad reward; onAdRewardedClosed reads that value back to grant the prize. Deactivation
 * unregisters, destroys the preview character and alert, and counts a missed spin.
 */
using UnityEngine;

using System;





public class GameOverController : GuiBehaviour, IBXListener

{

    /// <summary>
    /// Indexed by role: 0 spin, 1 money offer, 2 character offer. Layout moves and hides each
    /// entry's parent, not the entry itself.
    /// </summary>
    [SerializeField] private Transform[] buttons;

    [SerializeField] private HighscoreController scoreController;
    [SerializeField] private TextMesh maxScore;
    [SerializeField] private GameObject lastScore;
    [SerializeField] private Transform scorePanelPivot;

    [SerializeField] private GameObject _adForMoney;
    [SerializeField] private GameObject _adForChara;
    [SerializeField] private Transform _charaOfferPivot;

    #region IBXListener

    void IBXListener.onAdLoadClosed() { }

    void IBXListener.onAdExitClosed() { }

    void IBXListener.onAdWinClosed() { }

    void IBXListener.onAdLoseClosed() { }

    /// <summary>
    /// The reward value is the one set by the button that requested the ad: 1 grants the previewed
    /// character, 0 grants coins and restarts the money-offer cooldown. Any other value grants
    /// nothing, but the layout is still refreshed and the waiting flag cleared, so the buttons work
    /// again.
    /// </summary>
    void IBXListener.onAdRewardedClosed()

    {

        int reward = BxLib.BxAds.BxAds.GetInstance().GetAdReward();

        if (reward == 1)

        {

            GUIManager.instance.ShowPrize(1, _adCharaName, true, "Video_reward");

        }

        else if (reward == 0)

        {

            PrefsManager.instance.lastGameOverMoneyAdTime = DateTime.Now;

            GUIManager.instance.ShowPrize(0, Common.adRewardCoins.ToString("n0"), false, "Video_reward");

        }

        UpdateButtonPosition();

        _waitingForRewardedAd = false;

    }

    #endregion



    #region GuiBehaviour

    public override void SetGuiActive(bool value)

    {

        if (value)

        {

            // Registered on activation and removed on deactivation, so ad callbacks only reach
            // this screen while it is shown.
            BxLib.BxAds.BxAds.GetInstance().AddListener(this);

            _waitingForRewardedAd = false;



            //Selects between money or chara randomly

            float probability = UnityEngine.Random.value;

            // About a 35% chance per activation that a character offer may be shown at all;
            // UpdateAdReward still applies its cooldown and ad checks on top.
            showCharReward = (probability < 0.35f);



            // Both stay false until OnScoreFinished, so taps and the home button do nothing during
            // the score count-up.
            _homeEnabled = false;

            _actionEnabled = false;

            _lastScore = PrefsManager.instance.GetLastScore();

            _bestScore = PrefsManager.instance.GetMaxScore();

     

            // The font is set before the label is written and measured, because the measured text
            // width depends on it.
            SetFont();

            base.SetGuiActive(value);



            SetMaxScoreText();

            // Must run before UpdateButtonPosition, which reads the offer objects' active state to
            // count the visible buttons.
            UpdateAdReward();

            UpdateButtonPosition();

            _spinned = false;

            ShowScoreAndButtons();

        }

        else

        {

            BxLib.BxAds.BxAds.GetInstance().RemoveListener(this);

            if (_unlockableChara) Destroy(_unlockableChara);

            if (newAlert) Destroy(newAlert);

            // Counts a game over where a spin was affordable (cash at least 100 and characters
            // left) but not used. OnScoreFinished shows a spin alert once this reaches 3, and
            // bt_spin_OnClick resets it.
            if (SnakeStore.instance.FindCurrency("cash").stock >= 100 && !_spinned && !SnakeStore.instance.HasAllCharacters())PrefsManager.instance.noSpinCount++;



            base.SetGuiActive(value);

        }

    }

    #endregion



    #region MAX_SCORE_TEXT

    private void SetMaxScoreText()

    {

        // Reset to unit scale first, so the bounds measured below are those of unscaled text.
        maxScore.transform.localScale = Vector3.one;



        string bestScoreLabel = BxLib.BxAds.BxAds.GetInstance().GetLanguageValue("Best_score");

        // Uses the localized label unless the lookup returns "-" or an empty string.
        if (bestScoreLabel != "-" && bestScoreLabel != string.Empty)

        {

            maxScore.text = bestScoreLabel + " " + _bestScore.ToString("n0");

        }

        else

        {

            maxScore.text = "BEST: " + _bestScore.ToString("n0");

        }



        Bounds containerPanelBounds = scorePanelPivot.GetChild(0).GetComponent<SpriteRenderer>().bounds;

        Bounds bestScoreTextBounds = maxScore.GetComponent<MeshRenderer>().bounds;

        // Shrinks the text only when it is wider than the panel's first child, with a 0.9 margin.
        // Example: panel 3 wide, text 4 wide: scale 0.75, applied as 0.675.
        float scale = containerPanelBounds.size.x / bestScoreTextBounds.size.x;

        if (scale < 1.0f)

        {

            maxScore.transform.localScale = Vector3.one * scale * 0.9f;

        }



    }

    #endregion



    /// <summary>
    /// Re-lays out the buttons, then points a new alert at the spin icon while the CharaWin
    /// tutorial is not yet done, replacing any earlier alert.
    /// </summary>
    public void OnDailyOK()

    {	 
        UpdateButtonPosition();

        if (!(PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaWin)))

        {

            if (newAlert) Destroy(newAlert);

            BoxCollider spinButtonCollider = GameObject.Find("bt_spin").GetComponent<BoxCollider>();

            Color col = Color.white;

            col.a = 0.65f;

            newAlert = GUIManager.instance.ShowAlert(GameObject.Find("spin-ico").transform, spinButtonCollider, new Vector3(0.55f, 1, 1), col);

        }

    }



    public void UpdateButtonPosition()

    {

        //Buttons will show with this priority

        //Chara spin

        //Money

        //Chara offer ad



        bool charaSpinAvailable = SnakeStore.instance.FindCurrency("cash").stock >= 100 && !SnakeStore.instance.HasAllCharacters();

        // Offer availability comes from the active state that UpdateAdReward or the click handlers
        // left on the offer objects.
        bool charaOfferAvailable = _adForChara.activeSelf;

        bool moneyOfferAvailable = _adForMoney.activeSelf;



        int buttonVisibleCount = 0;

        if (charaOfferAvailable) buttonVisibleCount++;

        if (moneyOfferAvailable) buttonVisibleCount++;

        if (charaSpinAvailable) buttonVisibleCount++;



        Vector3 newPosition;



        // Y positions depend on how many buttons are visible. With 3 visible, spin is at -0.73,
        // money at 0.92 and character offer at 2.57, each 1.65 apart. With 2 visible, the lower
        // one goes to 0.095 and the upper one to 1.745. A single button sits at 0.92.
        if (charaSpinAvailable)

        {

            // The spin button is the only one re-activated here; money and character entries are
            // only hidden in this method.
            buttons[0].parent.gameObject.SetActive(true);

            newPosition = buttons[0].parent.position;

            if (buttonVisibleCount == 3)

            {

                newPosition.y = -0.73f;

            }

            else if (buttonVisibleCount == 2)

            {

                newPosition.y = 0.095f;

            }

            else if (buttonVisibleCount == 1)

            {

                newPosition.y = 0.92f;

            }

            buttons[0].parent.position = newPosition;

        }

        else

        {

            buttons[0].parent.gameObject.SetActive(false);

        }



        if (moneyOfferAvailable)

        {

            newPosition = buttons[1].parent.position;



            if (buttonVisibleCount == 3)

            {

                newPosition.y = 0.92f;

            }

            else if (buttonVisibleCount == 2)

            {

                // With two buttons, money is the lower one when it is paired with the character
                // offer and the upper one when it is paired with spin.
                if (charaOfferAvailable)

                {

                    newPosition.y = 0.095f;

                }

                else

                {

                    newPosition.y = 1.745f;

                }

            }

            else if (buttonVisibleCount == 1)

            {

                newPosition.y = 0.92f;

            }

            buttons[1].parent.position = newPosition;

        }

        else

        {

            buttons[1].parent.gameObject.SetActive(false);

        }



        if (charaOfferAvailable)

        {

            newPosition = buttons[2].parent.position;

            if (buttonVisibleCount == 3)

            {

                newPosition.y = 2.57f;

            }

            else if (buttonVisibleCount == 2)

            {

                newPosition.y = 1.745f;

            }

            else if (buttonVisibleCount == 1)

            {

                newPosition.y = 0.92f;

            }

            buttons[2].parent.position = newPosition;

        }

        else

        {

            buttons[2].parent.gameObject.SetActive(false);

        }



        // When no button is shown, the panel is moved to world x 0, and each score text is offset
        // by minus its parent's local x so the texts line up with it. Otherwise all three go to
        // local x 0.
        if (!buttons[0].parent.gameObject.activeSelf && !buttons[1].parent.gameObject.activeSelf && !buttons[2].parent.gameObject.activeSelf)

        {

            Vector3 auxV = scorePanelPivot.GetChild(0).position;

            auxV.x = 0;

            scorePanelPivot.GetChild(0).position = auxV;



            auxV = lastScore.transform.localPosition;

            auxV.x = -lastScore.transform.parent.localPosition.x;

            lastScore.transform.localPosition = auxV;



            auxV = maxScore.transform.localPosition;

            auxV.x = -maxScore.transform.parent.localPosition.x;

            maxScore.transform.localPosition = auxV;

        }

        else

        {

            Vector3 auxV = scorePanelPivot.GetChild(0).localPosition;

            auxV.x = 0;

            scorePanelPivot.GetChild(0).localPosition = auxV;



            auxV = lastScore.transform.localPosition;

            auxV.x = 0;

            lastScore.transform.localPosition = auxV;



            auxV = maxScore.transform.localPosition;

            auxV.x = 0;

            maxScore.transform.localPosition = auxV;

        }

    }



    #region AD_MONEY

    private void UpdateAdReward()

    {

        // Offers require a rewarded ad ready to show and more than one game played. Each offer
        // then has its own cooldown in minutes since its last timestamp. Example: gameOverAdTime
        // 10 means a character offer can appear again 10 minutes after the last one was shown.
        bool adAvailable = BxLib.BxAds.BxAds.GetInstance().IsRewardedAdAvailableToShow() && PrefsManager.instance.playCount > 1;

        // Time to show char ads

        bool charactersAvailable = adAvailable && System.DateTime.Now >= PrefsManager.instance.lastGameOverAdTime.AddMinutes(PrefsManager.instance.gameOverAdTime) && showCharReward;

        // Time to show money ads

        bool moneyAvailable = adAvailable && System.DateTime.Now >= PrefsManager.instance.lastGameOverMoneyAdTime.AddMinutes(PrefsManager.instance.gameOverMoneyAdTime);



        _adForMoney.SetActive(moneyAvailable);



        // Any preview from an earlier activation is removed before a new one is possibly created.
        if (_unlockableChara) Destroy(_unlockableChara);



        if (charactersAvailable)

        {

            // The character cooldown restarts when the offer is shown. The money cooldown restarts
            // only when its reward is granted.
            PrefsManager.instance.lastGameOverAdTime = DateTime.Now;



            //Generate new unlockable character

            GameObject newUnlockable = PrefabList.instance.GetRandomCharacterNotOwned();

            if (newUnlockable != null)

            {

                _adForChara.SetActive(true);

                _unlockableChara = Instantiate(newUnlockable);

                // Only the first collider found on the preview is removed.
                Destroy(_unlockableChara.GetComponentInChildren<Collider>());



                _adCharaName = newUnlockable.name;



                // Moves the whole preview hierarchy to layer 5, Unity's built-in UI layer. It is
                // then parented to the offer pivot with its local transform reset.
                foreach (Transform child in _unlockableChara.GetComponentsInChildren<Transform>()) child.gameObject.layer = 5;

                _unlockableChara.transform.parent = _charaOfferPivot;

                _unlockableChara.transform.localPosition = Vector3.zero;

                _unlockableChara.transform.localRotation = Quaternion.identity;

                _unlockableChara.transform.localScale = Vector3.one;

            }

            else

            {

                // No character left to offer, so the offer stays hidden even though the cooldown
                // was restarted.
                _adForChara.SetActive(false);

            }

        }

        else

        {

            _adForChara.SetActive(false);

        }

    }

    #endregion



    #region FONT_HANDLER

    private void SetFont()

    {

        string language = BxLib.BxAds.BxAds.GetInstance().GetApplicationLanguage();



        // Only the first two letters of the language code are used; codes shorter than two
        // characters fall back to "en".
        if (language.Length < 2)

        {

            language = "en";

        }

        else

        {

            language = language.Substring(0, 2);

        }



        switch (language)

        {

            case "en":

            default:

                maxScore.font = PrefabList.instance.GetFont(0);

                maxScore.fontSize = 120;



                maxScore.GetComponent<MeshRenderer>().material = PrefabList.instance.GetFontMaterial(0);

                break;



            // Russian uses font and material index 1; every other language uses index 0. Both use
            // size 120.
            case "ru":

                maxScore.font = PrefabList.instance.GetFont(1);

                maxScore.fontSize = 120;

                maxScore.GetComponent<MeshRenderer>().material = PrefabList.instance.GetFontMaterial(1);

                break;

        }

    }

    #endregion



    #region SCORE

    public void ShowScoreAndButtons()

    {

        _homeAlert.SetActive(false);

        var ingameUI = FindObjectOfType<InGameUIController>();

        if (ingameUI) ingameUI.gameObject.SetActive(false);

        // The high-score flag is true when the last score equals the stored maximum, which is also
        // true for a score that only ties it.
        scoreController.ShowScore(_lastScore, PrefsManager.instance.GetLastScore() == PrefsManager.instance.GetMaxScore(), OnScoreFinished);

    }

    #endregion



    private void OnScoreFinished()

    {

        // The count-up has finished, so input is accepted from now on.
        _homeEnabled = true;

        _actionEnabled = true;



        if(newAlert)Destroy(newAlert);



        // The daily reward takes priority; the spin tutorial alert is shown only when no daily
        // reward is due.
        if (PrefsManager.instance.playCount > 2 && PrefsManager.instance.dailyAvailable)

        {

            GUIManager.instance.ShowDailyReward();

        }

        else if (SnakeStore.instance.FindCurrency("cash").stock >= 100 && !SnakeStore.instance.HasAllCharacters() && !(PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaWin)))

        {

            BoxCollider spinButtonCollider = GameObject.Find("bt_spin").GetComponent<BoxCollider>();

            Color col = Color.white;

            col.a = 0.65f;

            newAlert = GUIManager.instance.ShowAlert(GameObject.Find("spin-ico").transform, spinButtonCollider, new Vector3(0.55f, 1, 1), col);

        }



        // Reaching world2Price with one score unlocks world 2 for free. The popup appears only
        // when no other popup is up and the CharaWin tutorial is done; accepting it resets the
        // camera, switches to world selection and selects world 2.
        if (_lastScore >= Common.world2Price && !SnakeStore.instance.IsWorldOwned(2))

        {

            SnakeStore.instance.BuyWorld(2);

            if (!GUIManager.instance.isAnyPopupShowing && PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaWin))

            {

                GUIManager.instance.ShowPopUp("lblPopUpWorldUnlockedTitle", "lblPopUpWorldUnlockedMessage", true, 5,

                        delegate (bool result)

                        {

                            if (result)

                            {

                                Camera.main.GetComponent<CameraAnimator>().ResetCamera(1f);

                                GameStateManager.instance.ChangeGameState(GameState.WorldSelection, delegate ()

                                {

                                    FindObjectOfType<WorldSelectionController>().ChangeWorld(2);

                                });

                            }

                        });

            }

        }

        else if (PrefsManager.instance.playCount >= 5 && Time.realtimeSinceStartup >= PrefsManager.instance.rateShowSeconds && !PrefsManager.instance.rated && !PrefsManager.instance.rateShown && !GUIManager.instance.isAnyPopupShowing)

        {

            // Set before showing, so the rating popup appears at most once, whether the player
            // accepts or declines.
            PrefsManager.instance.rateShown = true;

            GUIManager.instance.ShowPopUp("ratePopupTitle", "ratePopupMessage", true, buttonAction: OnRate);

        }



        // Only one alert at a time: if the spin tutorial alert was created above, the
        // character-select and spin alerts and the home badge are skipped.
        if (newAlert == null)

        {

            // Alert character select if first time

            if (PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaWin) && !(PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaSelect)))

            {

                var homeButton = GameObject.Find("bt_home");

                newAlert = GUIManager.instance.ShowAlert(homeButton.transform, new Vector2(0.2f, 0.8f), new Vector3(-0.45f, 0.45f, 1f));

            }

            else

            {

                // A third repeated alert condition: spin affordable and at least 3 game overs in a
                // row without spinning.
                if (SnakeStore.instance.FindCurrency("cash").stock >= 100 && !SnakeStore.instance.HasAllCharacters())

                {

                    // Alert spin button

                    if (PrefsManager.instance.noSpinCount >= 3) newAlert = GUIManager.instance.ShowAlert(GameObject.Find("spin-ico").transform);

                }



                // The home badge is lit when an ad character offer is off cooldown and at least
                // one listed product "char" + id exists and is not yet bought.
                bool showCharSelectAlert = false;

                // Ad characters available?

                if (BxLib.BxAds.BxAds.GetInstance().IsRewardedAdAvailableToShow() && PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaSelect))

                {

                    // Time to show char ads

                    if (System.DateTime.Now >= PrefsManager.instance.lastCharSelectAdTime.AddMinutes(PrefsManager.instance.charSelectionAdTime))

                    {

                        foreach (string charId in PrefsManager.instance.AdCharactersAvailable)

                        {

                            BxLib.Store.Product productChar = SnakeStore.instance.FindProduct("char" + charId);

                            if (productChar != null && !productChar.IsBought())

                            {

                                // There is an offer character avilable for charactes, alert ON

                                showCharSelectAlert = true;

                                break;

                            }

                        }

                    }

                }

                _homeAlert.SetActive(showCharSelectAlert);

            }

        }

    }

    /// <summary>
    /// Declining does nothing further; rateShown is already set.
    /// </summary>
    private void OnRate(bool result)

    {

        if (result)

        {

            BxLib.BxAds.BxAds.GetInstance().Rate(Common.rateLink);

            PrefsManager.instance.rated = true;

            GUIManager.instance.ShowPopUp("rateAcceptedPopupTitle", "rateAcceptedPopupMessage", false);

        }

    }

    #region ONCLICK

    private void bt_skip_score_OnClick()

    {

        // Ending early makes the count-up coroutine stop on its next step and run its finishing
        // code.
        if (!scoreController.finished) scoreController.OnEndShowingScore();

    }



    private void area_tap_OnClick()

    {

        if (scoreController.finished)

        {

            // After the count-up, a tap starts a new game; before it, the same tap only skips to
            // the final score.
            if (_actionEnabled) GameStateManager.instance.ChangeGameState(GameState.InGame);

        }

        else

        {

            scoreController.OnEndShowingScore();

        }

    }



    private void bt_home_OnClick()

    {

        if (_actionEnabled && inputActive && _homeEnabled && !GUIManager.instance.isAnyPopupShowing)

        {

            // Leaving for the main menu needs either the CharaWin tutorial done or more than one
            // game played.
            if (PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaWin) || PrefsManager.instance.playCount > 1)

            {

                SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);

                Camera.main.GetComponent<CameraAnimator>().ResetCamera(2f);

                GameStateManager.instance.ChangeGameState(GameState.MainMenu);

            }

        }

    }

    private void bt_offer_money_OnClick()

    {

        // The waiting flag blocks a second ad request until onAdRewardedClosed clears it. Reward 0
        // marks the request as a coin reward.
        if (_actionEnabled && inputActive && !_waitingForRewardedAd)

        {

            _waitingForRewardedAd = true;

            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);

            _adForMoney.SetActive(false);

            BxLib.BxAds.BxAds.GetInstance().SetAdReward(0);

            BxLib.BxAds.BxAds.GetInstance().ShowRewardedAd("offer_money");



            //Save event

            BxLib.BxAds.BxAds.GetInstance().SaveEvent("GameOver", "RewardedAd", "Cash", Common.adRewardCoins.ToString());

        }

    }



    private void bt_offer_chara_OnClick()

    {

        if (_actionEnabled && inputActive)

        {

            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);

            // The click sound plays even when no ad is requested. The request needs a preview
            // character, and reward 1 marks it as a character reward.
            if (_unlockableChara != null && !_waitingForRewardedAd)

            {

                _waitingForRewardedAd = true;

                _adForChara.SetActive(false);

                BxLib.BxAds.BxAds.GetInstance().SetAdReward(1);

                BxLib.BxAds.BxAds.GetInstance().ShowRewardedAd("offer_chara");



                //Save event

                BxLib.BxAds.BxAds.GetInstance().SaveEvent("GameOver", "RewardedAd", "Character", _adCharaName);

            }

        }

    }



    private void bt_spin_OnClick()

    {

        if (_actionEnabled && inputActive)

        {

            // Marks this game over as spun, so deactivation does not count it toward noSpinCount.
            _spinned = true;

            PrefsManager.instance.noSpinCount = 0;

            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);

            GameStateManager.instance.ChangeGameState(GameState.CharaSpin);

        }

    }



    private void bt_config_OnClick()

    {

        if (_actionEnabled)

        {

            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);

            GameStateManager.instance.ChangeGameState(GameState.Paused);

        }

    }

    /// <summary>
    /// Unlike the other buttons, this one is not gated by _actionEnabled or inputActive.
    /// </summary>
    private void bt_feedback_OnClick()

    {
        PrefsManager.instance.feedbackSent = true;
        BxLib.BxAds.BxAds.GetInstance().SendFeedback();
    }

    #endregion



    #region GESTURE_CONTROL

    /// <summary>
    /// Escape behaves like the home button, with the same guards.
    /// </summary>
    private void OnEscapeKeyDown()

    {

        if (inputActive) bt_home_OnClick();

    }



    #endregion

    #region VARIABLES

    private bool _homeEnabled;

    private bool _actionEnabled;

    private int _lastScore, _bestScore;



    private bool _spinned;



    //Remove ads

    [SerializeField] private GameObject removeAdsButton;

    /// <summary>
    /// The current alert object. It is destroyed before a new one replaces it and on deactivation.
    /// </summary>
    private GameObject newAlert;



    /// <summary>
    /// Name of the previewed character prefab, used for the prize and the analytics event.
    /// </summary>
    private string _adCharaName = string.Empty;

    private GameObject _unlockableChara;

    [SerializeField] private GameObject _homeAlert;



    private bool showCharReward;



    /// <summary>
    /// True from an ad request until onAdRewardedClosed, or until reactivation resets it.
    /// </summary>
    private bool _waitingForRewardedAd;



    #endregion

}
