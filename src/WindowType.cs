/*
 * Kinds of window, numbered from 0.
 */
using UnityEngine;

public enum WindowType
{
    Daily = 0,
    AdReward = 1,
    PopUp = 2,
    Message = 3
};
