/*
 * Shows the Google Plus UI while enabled and hides it on disable. When firstPlay is false and no
 * login has been shown, it starts a Google Play Games login once and records that.
 */
using BxLib.BxAds;
using UnityEngine;

public class ShowGooglePlus : MonoBehaviour {
    void OnEnable() {
        BxAds.GetInstance().ShowGooglePlus();
        if (!PrefsManager.instance.googleLoginShown && !PrefsManager.instance.firstPlay) {
            BxAds.GetInstance().GPGLogin();
            PrefsManager.instance.googleLoginShown = true;
        }
    }


    void OnDisable() {
        BxAds.GetInstance().HideGooglePlus();
    }
}
