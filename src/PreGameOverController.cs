/*
 * Runs the short screen between the end of a game and the game-over screen. Activation registers
 * for ad callbacks, notifies the ad library that the game ended, and may replace the title with
 * one of three localized texts. After 1 second it reports a win (last score equals the maximum) or
 * a loss to the ad library. That library then calls onAdWinClosed or onAdLoseClosed, which open
 * either the hints screen or the game-over screen. Deactivation stops the pending report and
 * unregisters.
 */
using UnityEngine;

using System.Collections;



public class PreGameOverController : GuiBehaviour, IBXListener

{

    [SerializeField] private TextMesh gameOverText;



    #region IBXListener



    void IBXListener.onAdLoadClosed() { }



    void IBXListener.onAdExitClosed() { }



    void IBXListener.onAdWinClosed()

    {

        int advancedTutorial = PrefsManager.instance.GetAdvancedTutorial();

        // Win path: hints are shown only when the last score is below the maximum and more than
        // one game was played. One of two cases must also hold. Either the advanced tutorial step
        // is between TileHurt and TileGen, or hints are enabled and one of these is true: no hint
        // time is recorded (0), at least 300 seconds have passed since the last hint, or fewer
        // than 10 games were played.
        if (PrefsManager.instance.GetLastScore() < PrefsManager.instance.GetMaxScore() && PrefsManager.instance.playCount > 1 && (

            (advancedTutorial >= (int)UITutorialSeen.TileHurt && advancedTutorial <= (int)UITutorialSeen.TileGen) ||

            (PrefsManager.instance.hintsEnabled && (PrefsManager.instance.lastHintTime == 0 || Time.realtimeSinceStartup - PrefsManager.instance.lastHintTime >= 300 || PrefsManager.instance.playCount < 10))))

        {

            GUIManager.instance.ChangeGUI(GUIType.GameHints);

        }

        else

        {

            GUIManager.instance.ChangeGUI(GUIType.GameOver);

        }

    }



    void IBXListener.onAdLoseClosed()

    {

        int advancedTutorial = PrefsManager.instance.GetAdvancedTutorial();

        // Same rule as the win path, without the score and play-count requirement.
        if ((advancedTutorial >= (int)UITutorialSeen.TileHurt && advancedTutorial <= (int)UITutorialSeen.TileGen) ||

            (PrefsManager.instance.hintsEnabled && (PrefsManager.instance.lastHintTime == 0 || Time.realtimeSinceStartup - PrefsManager.instance.lastHintTime >= 300 || PrefsManager.instance.playCount < 10)))

        {

            GUIManager.instance.ChangeGUI(GUIType.GameHints);

        }

        else

        {

            GUIManager.instance.ChangeGUI(GUIType.GameOver);

        }

    }



    void IBXListener.onAdRewardedClosed() { }

    #endregion



    #region GuiBehaviour

    public override void SetGuiActive(bool value)

    {

        if (value)

        {

            base.SetGuiActive(value);



            BxLib.BxAds.BxAds.GetInstance().AddListener(this);



            BxLib.BxAds.BxAds.GetInstance().ExitGame();



            // Integer Random.Range excludes its upper bound, so the key is GameOver_1, GameOver_2
            // or GameOver_3.
            int randomText = Random.Range(1, 4);

            string _languageVariable = BxLib.BxAds.BxAds.GetInstance().GetLanguageValue("GameOver_" + randomText.ToString("n0"));

            // Keeps the text already on the TextMesh when the lookup returns "-" or an empty
            // string.
            if (_languageVariable != "-" && _languageVariable != string.Empty)

            {

                gameOverText.text = _languageVariable;

            }



            float actualScore = PrefsManager.instance.GetLastScore();

            float maxScore = PrefsManager.instance.GetMaxScore();

            if (actualScore == maxScore)

            {

                // The 1 second delay runs as a coroutine, so deactivating within that time stops
                // it and the report is never sent.
                StartCoroutine(WaitAndCall(1f, BxLib.BxAds.BxAds.GetInstance().OnWin));

            }

            else

            {

                StartCoroutine(WaitAndCall(1f, BxLib.BxAds.BxAds.GetInstance().OnLose));

            }

        }

        else

        {

            StopAllCoroutines();



            BxLib.BxAds.BxAds.GetInstance().RemoveListener(this);



            base.SetGuiActive(value);

        }

    }

    #endregion



    private IEnumerator WaitAndCall(float seconds, System.Action toCall)

    {

        yield return new WaitForSeconds(seconds);

        if(toCall != null)

        {

            toCall();

        }

    }

}
