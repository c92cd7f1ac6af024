/*
 * Looks up a login day's prize list in an eight-slot array whose slots start out null.
 */
using System.Collections.Generic;

public class LoginPrize
{
	public List<PrizeItem>[] Prize = new List<PrizeItem>[8];

	public List<PrizeItem> GetPrize(int day)
	{
		// Day zero or below returns null, so slot 0 is never returned.
		if (day <= 0)
		{
			return null;
		}
		// Days past the end reuse the last slot, so day 12 returns Prize[7].
		if (day >= this.Prize.Length)
		{
			day = this.Prize.Length - 1;
		}
		return this.Prize[day];
	}
}
