/*
 * In-game HUD. When shown, it activates only the control-scheme HUD that matches the stored
 * control setting and tells the ads library a game has started. Before hiding, it tells the
 * library the game has ended. Both the pause button and Escape only move the state from InGame to
 * Paused, and neither works in tutorial mode.
 */
using UnityEngine;

public class HUDController : GuiBehaviour {

    [SerializeField]
    private GameObject buttonPause;

    [SerializeField]
    private GameObject[] HUDs;

    bool _backEnabled;
    Game _game;

    private bool _pauseEnabled = true;

    public bool pauseEnabled {
        get { return _pauseEnabled; }
        set {
            _pauseEnabled = value;
            if (!value) {
                buttonPause.SetActive(false);
            } else {
                buttonPause.SetActive(true);
            }
        }
    }

    private Game game {
        get {
            if (_game == null) {
                //only happens the first time.
                _game = FindObjectOfType<Game>();
            }
            return _game;
        }
    }

    public override void SetGuiActive(bool value) {
        if (value) {
            base.SetGuiActive(value);

            int control = PrefsManager.instance.GetControl();

            for (int i = 0; i < HUDs.Length; i++) {
                // One HUD stays active when the stored control index is in range. For example,
                // control 1 with three HUDs activates only HUDs[1], and an index outside the array
                // leaves every HUD inactive.
                HUDs[i].SetActive(i == control);
            }

            BxLib.BxAds.BxAds.GetInstance().EnterGame();
        } else {
            BxLib.BxAds.BxAds.GetInstance().ExitGame();
            base.SetGuiActive(value);
        }
    }


    private void bt_pause_OnClick() {
        // The button is also hidden whenever pauseEnabled is false, because the setter keeps its
        // visibility in step with the flag.
        if (pauseEnabled && !game.tutorialMode) {
            SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2);

            if (GameStateManager.instance.state == GameState.InGame) {
                GameStateManager.instance.ChangeGameState(GameState.Paused);
            }
        }
    }

    // INPUT        ------------------------------
    private void OnEscapeKeyDown() {
        if (inputActive && GameStateManager.instance.state == GameState.InGame && !game.tutorialMode) {
            GameStateManager.instance.ChangeGameState(GameState.Paused);
        }
    }
}
