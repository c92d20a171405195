/*
 * Holds shared game settings such as reward amounts, world prices and store identifiers, plus
 * WaitAndCall, a coroutine that the caller starts to run a callback after a delay.
 */
using System;
using System.Collections;
using UnityEngine;

public static class Common
{
    public static int currentVersionInternal = 2;

    public static string leaderBoardKey = "YOUR_LEADERBOARD_ID";

    public static string achivementBombx9Id = "YOUR_ACHIEVEMENT_ID";

    public static int adRewardCoins = 80;

    /// <summary>
    /// 86400 seconds, that is 24 hours.
    /// </summary>
    public static int timeRewardSeconds = 86400;

    public static int world1Price = 40;

    public static int world2Price = 50;

    public static string rateLink = "https://play.google.com/store/apps/details?id=com.solvedex.snake3d";

    public static IEnumerator WaitAndCall(float time, Action callback)
    {
        // WaitForSeconds counts scaled time, so the delay does not advance while time scale is 0.
        yield return new WaitForSeconds(time);
        if (callback != null)
        {
            callback();
        }
        yield break;
    }
}
