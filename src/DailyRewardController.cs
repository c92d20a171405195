/*
 * Runs the daily reward tap game. The first tap on the cash machine starts a 7.5 s timer, and
 * every tap while it runs adds 5 to the prize. When the timer ends, the OK button appears a second
 * later. Pressing it, or Escape, pays the prize if the game was played, consumes the daily reward,
 * fades out and notifies the game over screen. Screen autorotation to landscape is off while
 * tapping.
 */
using System.Collections;
using System;
using UnityEngine;

public class DailyRewardController : GuiBehaviour
{
    int _prizeAmount;

    [SerializeField] private Camera GUICamera;
    [SerializeField] private TextMesh _prizeText;
    [SerializeField] private ParticleSystem _cashParticle;
    [SerializeField] private GameObject bt_ok;
    [SerializeField] private Animator _cashAnimator;
    [SerializeField] private Transform _maquinita;
	[SerializeField] private GameObject _hands;
	[SerializeField] private Timer timer;

    /// <summary>
    /// _enabled is true only while the timer runs and taps count. _played stays true once tapping
    /// has started, so the timer starts once per opening.
    /// </summary>
    private bool _enabled;
    private bool _played;

    void OnEnable()
    {
        _prizeAmount = 0;
        _prizeText.text = "0";

        DisableOKButton();

        _enabled = false;
        _played = false;
		_hands.SetActive(true);
		_inputActive = true;
    }

    void OnDisable()
    {
		StopAllCoroutines();
        _inputActive = false;
    }

    /// <summary>
    /// Checks isActiveAndEnabled before each frame, so the callback never fires if the object is
    /// disabled before seconds of scaled time pass.
    /// </summary>
    IEnumerator WaitSeconds(float seconds, Action callback)
    {
        float elapsed = 0f;

        while (this.isActiveAndEnabled)
        {
            yield return null;

            elapsed += Time.deltaTime;

            if (elapsed >= seconds)
            {
                if (callback != null)
                {
                    callback();   
                }

                yield break;
            }
        }
    }

    private void GiveReward()
    {
		if (GameStateManager.instance.state == GameState.GameOver)
		{
			BxLib.BxAds.BxAds.GetInstance().SaveEvent("GameOver", "DailyGift", _prizeAmount.ToString(), _prizeAmount.ToString());
		}
		else if (GameStateManager.instance.state == GameState.MainMenu)
		{
			BxLib.BxAds.BxAds.GetInstance().SaveEvent("MainMenu", "DailyGift", _prizeAmount.ToString(), _prizeAmount.ToString());
		}
		else
		{
			BxLib.BxAds.BxAds.GetInstance().SaveEvent("UnknownState", "DailyGift", _prizeAmount.ToString(), _prizeAmount.ToString());
		}

        SnakeStore.instance.GiveCash(_prizeAmount);
    }

    private void EnableOKButton()
    {
        bt_ok.SetActive(true);
		_hands.SetActive(false);

		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
    }

    private void DisableOKButton()
    {
        bt_ok.SetActive(false);
    }

    private void bt_ok_OnClick()
    {
        // Clearing _inputActive makes the button act once per opening; OnEnable sets it again.
        if (_inputActive)
        {
            _inputActive = false;
            SoundManager.instance.PlayUI(3);

            // Closing without tapping gives no cash and leaves the daily reward unconsumed.
            if (_played)
            {
                GiveReward();
                PrefsManager.instance.ConsumeDailyReward();
            }
            
            StartCoroutine(GetComponent<GUIAnimationController>().FadeOutCoroutine(0.2f, 
                delegate() 
                {
                    gameObject.SetActive(false);

                    PrefsManager.instance.lastDailyTime = Time.unscaledTime;

                    GameOverController gameOverController = FindObjectOfType<GameOverController>();

                    if (gameOverController)
                    {
                        gameOverController.OnDailyOK();
                    }

                    if (!PrefsManager.instance.DidUITutorials(UITutorialFlags.DailyReward))
                    {
                        GUIManager.instance.ShowPopUp("dailyTutorialTitle", "dailyTutorialMessage");
                        PrefsManager.instance.MarkUITutorials(UITutorialFlags.DailyReward);
                    }
                }
            ));
        }
    }

    private void bt_cashing_OnClick()
    {
        if (_inputActive)
        {
            if (!_enabled)
            {
                if (!_played)
                {
                    _enabled = true;
                    _played = true;

					Screen.autorotateToLandscapeLeft = false;
					Screen.autorotateToLandscapeRight = false;

					timer.StartTimer(7.5f, false,
					                 delegate 
					{
						_enabled = false;
						Invoke("EnableOKButton", 1f);
					});

					// The recursive call now takes the else branch because _enabled is set, so the
					// first tap also scores 5.
					bt_cashing_OnClick();
                }
            }
            else
            {
                SoundManager.instance.PlayUI(3);

                _prizeAmount += 5;

                // With 250 taps the prize is 1250, shown with the current culture's group
                // separator, for example 1,250.
                _prizeText.text = _prizeAmount.ToString("n0");
                _cashAnimator.SetTrigger("Shake");
                // Integer Range excludes the maximum, so each tap emits 1 or 2 particles.
                _cashParticle.Emit(UnityEngine.Random.Range(1, 3));
            }
        }
    }

    void OnEscapeKeyDown()
    {
        bt_ok_OnClick();
    }
}
