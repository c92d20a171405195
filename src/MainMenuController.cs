/*
 * Main menu screen. When shown, it sets each remove-ads button by purchase state, registers for ad
 * callbacks, and shows a new-characters popup, the daily reward, or both in turn. It then shows
 * either a tutorial alert on the character-selection button or an alert that a rewarded-ad
 * character can be unlocked. Buttons that leave the menu clear inputActive first so a second tap
 * cannot start another transition. The remove-ads flow restores inputActive at the end of its
 * nested popup, connection and purchase callbacks. Escape asks for exit confirmation, and the exit
 * ad's close callback quits the application.
 */
using BxLib;
using BxLib.BxAds;
using UnityEngine;

public class MainMenuController : GuiBehaviour, IBXListener {
    [SerializeField]
    private Camera GUICamera;

    /// <summary>
    /// Set just before Application.Quit so that hiding the menu during shutdown skips
    /// RemoveListener.
    /// </summary>
    private bool _isClosing = false;

    [SerializeField]
    private GameObject[] IOSButtons;

    [SerializeField]
    private GameObject[] androidButtons;

    [SerializeField]
    private GameObject adAlert;

    [SerializeField]
    private GameObject googlePlusController;

    [SerializeField]
    private GameObject[] removeAdsButtons;

    [SerializeField]
    private Transform buttonCharSelection;

    private GameObject newAlert;

    void IBXListener.onAdLoadClosed() {
    }

    void IBXListener.onAdExitClosed() {
        _isClosing = true;
        Application.Quit();
    }

    void IBXListener.onAdWinClosed() {
    }

    void IBXListener.onAdLoseClosed() {
    }

    void IBXListener.onAdRewardedClosed() {
    }

    void Awake() {
        // Destroys every object in IOSButtons when the component wakes.
        foreach (GameObject button in IOSButtons) {
            Destroy(button);
        }
    }

    public override void SetGuiActive(bool value) {
        gameObject.SetActive(value);

        if (value) {
            // The flag is set here and read below to decide whether the Google Plus controller is
            // activated.
            PrefsManager.instance.canShowGooglePlus = true;
            foreach (GameObject button in removeAdsButtons) {
                if (button != null) {
                    button.SetActive(!SnakeStore.instance.isRemoveAdsPurchased);
                }
            }
            if (googlePlusController != null) {
                googlePlusController.SetActive(PrefsManager.instance.canShowGooglePlus);
            }
            BxAds.GetInstance().AddListener(this);

            // The daily reward needs no popup showing, a reward available, and either more than
            // two plays or more than one play with the character-select tutorial done. For
            // example, playCount 2 qualifies only after that tutorial, while playCount 3 always
            // does.
            if (!GUIManager.instance.isAnyPopupShowing
                && ((PrefsManager.instance.playCount > 1 && PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaSelect)) || PrefsManager.instance.playCount > 2)
                && PrefsManager.instance.dailyAvailable) {
                // When new characters were added, the daily reward waits for that popup's
                // callback, so the two popups come one after the other.
                if (SnakeStore.instance.CheckPurchaseAll()) {
                    GUIManager.instance.ShowPopUp("newCharasAddedTitle", "newCharasAddedMessage", false, 6, delegate(bool result) {
                        GUIManager.instance.ShowDailyReward();
                    });
                } else {
                    GUIManager.instance.ShowDailyReward();
                }
            } else {
                if (SnakeStore.instance.CheckPurchaseAll()) {
                    GUIManager.instance.ShowPopUp("newCharasAddedTitle", "newCharasAddedMessage", false, 6, null);
                }
            }

            // After the character-win tutorial but before the character-select one, an alert
            // points at the character-selection button and the ad alert is hidden. newAlert is
            // kept so hiding the menu can destroy it.
            if (PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaWin) && !PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaSelect)) {
                newAlert = GUIManager.instance.ShowAlert(buttonCharSelection, new Vector2(0.2f, 0.8f), new Vector3(-.45f, .45f, 1.0f));
                adAlert.SetActive(false);
            } else {

                bool foundAd = false;
                // The ad alert needs a ready rewarded ad, the character-select tutorial done, and
                // charSelectionAdTime minutes passed since lastCharSelectAdTime (last ad at 10:00
                // with 30 minutes shows it from 10:30). It also needs at least one ad character
                // whose store product, looked up as "char" plus its name, exists and is not
                // bought.
                if (BxAds.GetInstance().IsRewardedAdAvailableToShow() && PrefsManager.instance.DidUITutorials(UITutorialFlags.CharaSelect)) {
                    if (System.DateTime.Now >= PrefsManager.instance.lastCharSelectAdTime.AddMinutes(PrefsManager.instance.charSelectionAdTime)) {
                        foreach (string charName in PrefsManager.instance.AdCharactersAvailable) {
                            var charProduct = SnakeStore.instance.FindProduct("char" + charName);
                            if (charProduct != null && !charProduct.IsBought()) {
                                foundAd = true;
                                break;
                            }
                        }
                    }
                }

                adAlert.SetActive(foundAd);
            }
        } else {
            // While quitting from the exit ad, the listener is left registered.
            if (!_isClosing) {
                BxAds.GetInstance().RemoveListener(this);
            }
            if (googlePlusController != null) {
                googlePlusController.SetActive(false);
            }

            if (newAlert) {
                Destroy(newAlert);
            }
        }
    }

    // BUTTON EVENTS        ------------------------------
    private void area_tap_OnClick() {
        if (inputActive) {
            // Clearing inputActive first stops a second tap from starting the game twice while the
            // state changes.
            inputActive = false;
            GameStateManager.instance.ChangeGameState(GameState.InGame);
            BxAds.GetInstance().EnterGame();
        }
    }

    private void bt_galery_char_OnClick() {
        if (inputActive) {
            inputActive = false;
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);
            GameStateManager.instance.ChangeGameState(GameState.CharaSelection);
        }
    }

    private void bt_world_OnClick() {
        if (inputActive) {
            inputActive = false;
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);
            Camera.main.GetComponent<CameraAnimator>().ZoomSize(11.5f, .5f);
            GameStateManager.instance.ChangeGameState(GameState.WorldSelection);
        }
    }

    private void bt_share_OnClick() {
        if (inputActive) {
            BxAds.GetInstance().Share("Snake Legends", BxAds.GetInstance().GetLanguageValue("shareMessage"));
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);
        }
    }

    private void bt_config_OnClick() {
        if (inputActive) {
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);
            GameStateManager.instance.ChangeGameState(GameState.Paused);
        }
    }

    private void bt_achievements_OnClick() {
        if (inputActive) {
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);
            BxAds.GetInstance().GPShowAchievements();
        }
    }

    private void bt_leaderboard_OnClick() {
        if (inputActive) {
            BxAds.GetInstance().GPGShowLeaderboard(Common.leaderBoardKey);
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);
        }
    }

    private void bt_remove_ads_OnClick() {
        if (inputActive) {
            inputActive = false;
            // Input is restored on each path shown here: popup declined, connection error popup
            // closed, store refusing the purchase, or the purchase callback returning.
            GUIManager.instance.ShowPopUp("removeAdsTitle", "removeAdsMessage", true, 3, delegate(bool popUpResult) {
                if (popUpResult) {
                    SnakeStore.instance.CheckConnection((connectionResult) => {
                        if (connectionResult) {
                            // When BuyRemoveAds returns false, input is re-enabled right away
                            // instead of waiting for the purchase callback.
                            var storeResult = SnakeStore.instance.BuyRemoveAds((buyResult) => {
                                if (buyResult) {
                                    // On success, every remove-ads button is hidden, the same
                                    // state SetGuiActive gives once remove-ads is purchased.
                                    foreach (GameObject button in removeAdsButtons) {
                                        if (button != null) {
                                            button.SetActive(false);
                                        }
                                    }
                                }
                                inputActive = true;
                            });

                            if (!storeResult) {
                                inputActive = true;
                            }
                        } else {
                            GUIManager.instance.ShowPopUp("connectionErrorTitle", "connectionErrorMessage", false, 7, delegate (bool result) {
                                inputActive = true;
                            });
                        }
                    });
                } else {
                    inputActive = true;
                }
            });
        }
    }

    // INPUT        ------------------------------
    void OnEscapeKeyDown() {
        // Ignored while any popup is showing, so a second exit popup cannot stack on an open one.
        if (inputActive && !GUIManager.instance.isAnyPopupShowing) {
            GUIManager.instance.ShowPopUp("exitPopupTitle", "exitPopupMessage", true, delegate(bool result) {
                if (result) {
                    // Confirming only calls OnApplicationExit. In this class, Application.Quit is
                    // called from onAdExitClosed.
                    BxAds.GetInstance().OnApplicationExit();
                }
            });
        }
    }
}
