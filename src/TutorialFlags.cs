/*
 * Bit flags for tutorial cases; All is (1 << 9) - 1 = 511, which sets all nine bits, placeholders
 * included.
 */
using System;

[Flags]
public enum TutorialFlags
{
	None    		 = 0,
	BombDeath        = 1 << 0,
	LightningDeath   = 1 << 1,
	LightningDodge   = 1 << 2,
	IceDodge         = 1 << 3,
	MovingCashIgnore = 1 << 4,
	CashIgnore	     = 1 << 5,
	PlaceHolder1	 = 1 << 6,
	PlaceHolder2	 = 1 << 7,
	PlaceHolder3	 = 1 << 8,
	All              = (1 << 9) - 1
}
