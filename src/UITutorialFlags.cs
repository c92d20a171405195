/*
 * Bit flags for UI tutorials; All combines the three named flags, giving the value 7.
 */
using UnityEngine;
using System;

[Flags]
public enum UITutorialFlags
{
	None           = 0,
	CharaWin	   = 1 << 0,
	CharaSelect	   = 1 << 1,
	DailyReward    = 1 << 2,
	All			   = CharaWin | CharaSelect | DailyReward
}
