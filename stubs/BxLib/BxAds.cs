// Stands in for the maker's ads library BxLib.BxAds: no ads, texts, remote settings or Google services behind it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BxLib.BxAds
{
    /// <summary>
    /// The ads library's singleton. There is no ad network here, so every ad counts as closed at
    /// once: OnLoaded, OnWin, OnLose, OnApplicationExit and ShowRewardedAd call their listeners
    /// back synchronously, inside the call. Services with nothing behind them (analytics,
    /// notifications, banner, sign-in, leaderboards, achievements, share, rate, feedback) print one
    /// line each so a run shows the call.
    /// </summary>
    public class BxAds : MonoBehaviour
    {
        private static BxAds _instance;

        private readonly List<IBXListener> _listeners = new List<IBXListener>();
        private string _language = "en";
        // -1 means no reward code has been set; callers set 0 (coins) or 1 (character) before an ad.
        private int _adReward = -1;

        /// <summary>
        /// The library object, or null until its Awake has run.
        /// </summary>
        public static BxAds GetInstance()
        {
            return _instance;
        }

        void Awake()
        {
            // A second copy removes only itself, like the game's own singletons.
            if (_instance != null)
            {
                Destroy(this);
                return;
            }

            _instance = this;
            // Created by the loading scene and needed by every later scene.
            DontDestroyOnLoad(gameObject);
        }

        void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public void AddListener(IBXListener listener)
        {
            // Screens register on every show, so a listener is kept once only.
            if (listener != null && !_listeners.Contains(listener))
            {
                _listeners.Add(listener);
            }
        }

        public void RemoveListener(IBXListener listener)
        {
            _listeners.Remove(listener);
        }

        public void OnLoaded()
        {
            Notify(delegate(IBXListener listener) { listener.onAdLoadClosed(); });
        }

        public void OnWin()
        {
            Notify(delegate(IBXListener listener) { listener.onAdWinClosed(); });
        }

        public void OnLose()
        {
            Notify(delegate(IBXListener listener) { listener.onAdLoseClosed(); });
        }

        public void OnApplicationExit()
        {
            Notify(delegate(IBXListener listener) { listener.onAdExitClosed(); });
        }

        /// <summary>
        /// The reward is always available: with no ad to show, the ad counts as watched.
        /// </summary>
        public bool IsRewardedAdAvailableToShow()
        {
            return true;
        }

        public void SetAdReward(int reward)
        {
            _adReward = reward;
        }

        public int GetAdReward()
        {
            return _adReward;
        }

        public void ShowRewardedAd(string placement)
        {
            Print("ShowRewardedAd " + placement);
            Notify(delegate(IBXListener listener) { listener.onAdRewardedClosed(); });
        }

        public void SetApplicationLanguage(string lang)
        {
            _language = lang;
        }

        public string GetApplicationLanguage()
        {
            return _language;
        }

        /// <summary>
        /// There is no text table here, so the key itself is the text.
        /// </summary>
        public string GetLanguageValue(string key)
        {
            return key;
        }

        /// <summary>
        /// There are no remote settings here, so every property has its default.
        /// </summary>
        public int GetIntProperty(string key, int defaultValue)
        {
            return defaultValue;
        }

        public void SaveEvent(string category, string action, string label, string value)
        {
            Print("SaveEvent " + category + " " + action + " " + label + " " + value);
        }

        public void SetGameNotification(string title, string message, int delaySeconds, int id)
        {
            Print("SetGameNotification " + title + " " + message + " " + delaySeconds + " " + id);
        }

        public void SetGameNotificationActive(bool active)
        {
            Print("SetGameNotificationActive " + active);
        }

        public void ClearGameNotifications()
        {
            Print("ClearGameNotifications");
        }

        public void SetBannerPosition(int position)
        {
            Print("SetBannerPosition " + position);
        }

        /// <summary>
        /// No banner is ever shown, so nothing on screen makes room for one.
        /// </summary>
        public bool IsBannerShowing()
        {
            return false;
        }

        public void EnterGame()
        {
            Print("EnterGame");
        }

        public void ExitGame()
        {
            Print("ExitGame");
        }

        public void GPGLogin()
        {
            Print("GPGLogin");
        }

        public void ShowGooglePlus()
        {
            Print("ShowGooglePlus");
        }

        public void HideGooglePlus()
        {
            Print("HideGooglePlus");
        }

        public void GPGReportScore(int score, string leaderboardId)
        {
            Print("GPGReportScore " + score + " " + leaderboardId);
        }

        public void GPGShowLeaderboard(string leaderboardId)
        {
            Print("GPGShowLeaderboard " + leaderboardId);
        }

        public void GPShowAchievements()
        {
            Print("GPShowAchievements");
        }

        public void GPUnlockAchievement(string achievementId)
        {
            Print("GPUnlockAchievement " + achievementId);
        }

        public void GPUnlockIncrementalAchievement(string achievementId, int steps)
        {
            Print("GPUnlockIncrementalAchievement " + achievementId + " " + steps);
        }

        public void Share(string title, string message)
        {
            Print("Share " + title + " " + message);
        }

        public void Rate(string url)
        {
            Print("Rate " + url);
        }

        public void SendFeedback()
        {
            Print("SendFeedback");
        }

        private void Notify(Action<IBXListener> call)
        {
            // Goes over a copy because a callback may add or remove listeners (screens register
            // on show and unregister on hide); one removed meanwhile is not called.
            foreach (IBXListener listener in _listeners.ToArray())
            {
                if (_listeners.Contains(listener))
                {
                    call(listener);
                }
            }
        }

        private static void Print(string call)
        {
            Debug.Log("BxAds: " + call);
        }
    }
}
