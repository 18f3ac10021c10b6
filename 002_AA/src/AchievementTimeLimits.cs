using System.Collections.Generic;

/// <summary>
/// Game ticks within which a challenge medal is earned (the finishing tick must be below it):
/// gold (_1) is the tightest, bronze (_3) the loosest.
/// </summary>
public static class AchievementTimeLimits
{
	const int day = NumberExtensions.ticksPerGameDay;

	public static readonly Dictionary<AchievementID, int> timeLimitDict = new Dictionary<AchievementID, int>
	{
		{ AchievementID.CHALLENGE_M3_BOAT_B_1, 60 * day },
		{ AchievementID.CHALLENGE_M3_BOAT_B_2, 90 * day },
		{ AchievementID.CHALLENGE_M3_BOAT_B_3, 120 * day },
		{ AchievementID.CHALLENGE_M5_RESEARCH_1, 150 * day },
		{ AchievementID.CHALLENGE_M5_RESEARCH_2, 200 * day },
		{ AchievementID.CHALLENGE_M5_RESEARCH_3, 250 * day },
		{ AchievementID.CHALLENGE_M7_BEER_1, 120 * day },
		{ AchievementID.CHALLENGE_M7_BEER_2, 160 * day },
		{ AchievementID.CHALLENGE_M7_BEER_3, 200 * day },
		{ AchievementID.CHALLENGE_M8_SELL_1, 90 * day },
		{ AchievementID.CHALLENGE_M8_SELL_2, 120 * day },
		{ AchievementID.CHALLENGE_M8_SELL_3, 150 * day },
	};
}
