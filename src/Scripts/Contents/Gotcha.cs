/*
 * Tracks the gacha cooldown timestamps and a bonus gauge, and reports whether a free draw is
 * available.
 */
using UnityEngine;

public class Gotcha : Singleton<Gotcha> {
	public long normalCooltime;
	public long luxuryCooltime;
	public long adCooltime;

    public int bonusGage { private get; set; }
    public int BonusGage
    {
        // Capped at 50 for display. ActualBonusGage exposes the uncapped value.
        get { return UnityEngine.Mathf.Min(50, bonusGage); }
    }
    public int ActualBonusGage
    {
        get { return bonusGage; }
    }

	public bool OnFreeGotcha
	{
		get {
			// A zero luxury cooldown is left out here, since 0 would always count as already
			// passed.
			if (luxuryCooltime == 0)
				return normalCooltime <= UtcTime.NowMillis || adCooltime <= UtcTime.NowMillis;

			return normalCooltime <= UtcTime.NowMillis || luxuryCooltime <= UtcTime.NowMillis || adCooltime <= UtcTime.NowMillis;
		}
	}
}
