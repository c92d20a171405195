/*
 * Keeps one bootstrap object alive across scenes. The first instance spawns a persistent prefab
 * under itself, and later copies destroy themselves. After one second it applies the ad library's
 * language to the GUI and changes to the Game scene. As an ad listener it enters the game or the
 * main menu when the loading ad closes, and on pause it mutes audio and schedules a daily
 * notification.
 */
using UnityEngine;
using System.Collections;
using BxLib.BxAds;
using System;

public class DontDestroyOnLoad : MonoBehaviour, IBXListener 
{
    private static DontDestroyOnLoad instance;
    public bool collect;

    [SerializeField] private GameObject persistentPrefab;

    void IBXListener.onAdLoadClosed ()
    {
        // On a first play it goes straight into the game; otherwise it shows the main menu.
        if ( PrefsManager.instance.firstPlay )
        {
            GameStateManager.instance.ChangeGameState( GameState.InGame, null );
            BxAds.GetInstance().EnterGame();
        }
        else
        {
            GameStateManager.instance.ChangeGameState( GameState.MainMenu, null );
        }
    }

    void IBXListener.onAdExitClosed () {}
    void IBXListener.onAdWinClosed () {}
    void IBXListener.onAdLoseClosed () {}
    void IBXListener.onAdRewardedClosed () {}

    IEnumerator Start ()
    {
        // The listener is added before the duplicate check, so a duplicate stays registered until
        // its OnDestroy removes it.
        BxAds.GetInstance().AddListener (this);

        if ( instance )
        {
            Destroy( gameObject );
        }
        else
        {
            instance = this;
            GameObject persistantGO = Instantiate( persistentPrefab );
            persistantGO.transform.parent = transform;
            persistantGO.transform.localPosition = Vector3.zero;
            persistantGO.transform.localRotation = Quaternion.identity;
        }
        DontDestroyOnLoad( this );

        yield return new WaitForSeconds(1f);

        BxAds bxAds = BxAds.GetInstance ();
        bxAds.SetApplicationLanguage (bxAds.GetApplicationLanguage ());
        GUIManager.instance.ChangeLanguage (bxAds.GetApplicationLanguage ());
        GUIManager.instance.ChangeScene ("Game", 0f, 1f, delegate () {
            BxAds.GetInstance ().OnLoaded ();
        });
    }

    void OnDestroy ()
    {
        BxAds.GetInstance().RemoveListener (this);
    }

    void OnApplicationPause ( bool pauseStatus )
    {
        if ( !pauseStatus )
        {
            AudioListener.volume = 1f;
            BxAds.GetInstance().SetApplicationLanguage(
                BxAds.GetInstance().GetApplicationLanguage()
            );
        }
        else
        {
            AudioListener.volume = 0f;

            BxAds bxAds = BxAds.GetInstance();
            bxAds.ClearGameNotifications();
            bxAds.SetGameNotificationActive (true);

            TimeSpan difference = DateTime.Now - PrefsManager.instance.GetLastTime();
            // The delay is the time left on the reward timer, clamped to at least 21600 seconds
            // and at most Common.timeRewardSeconds; if only one hour remains, the notification
            // still comes after 21600 seconds.
            int notificationDelay = Mathf.Clamp(
                (int)(Common.timeRewardSeconds - difference.TotalSeconds), 
                21600, 
                Common.timeRewardSeconds
            );
            bxAds.SetGameNotification (
                BxAds.GetInstance().GetLanguageValue("dailyNotificationTitle"),
                BxAds.GetInstance().GetLanguageValue("dailyNotificationMessage"),
                notificationDelay, 1
            );
        }
	}
}
