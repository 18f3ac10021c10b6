using System.Collections.Generic;

/// <summary>
/// The challenges: challenge n plays a base-campaign scenario (mission Mx is the x-th entry of
/// the base campaign: B is M3, D is M5, J is M7, K is M8) and has three medal achievements, gold
/// first. Texts are the terms "Challenge_{n}_Name", "_Task" and "_Time_{medal}".
/// </summary>
public static class ChallengeData
{
	public static readonly Dictionary<int, ScenarioID> challengeScenarioDict = new Dictionary<int, ScenarioID>
	{
		{ 0, ScenarioID.SCENARIO_B },
		{ 1, ScenarioID.SCENARIO_D },
		{ 2, ScenarioID.SCENARIO_J },
		{ 3, ScenarioID.SCENARIO_K },
	};

	public static readonly Dictionary<ScenarioID, int> scenarioChallengeDict = new Dictionary<ScenarioID, int>
	{
		{ ScenarioID.SCENARIO_B, 0 },
		{ ScenarioID.SCENARIO_D, 1 },
		{ ScenarioID.SCENARIO_J, 2 },
		{ ScenarioID.SCENARIO_K, 3 },
	};

	public static readonly Dictionary<int, List<AchievementID>> challengeAchievementDict = new Dictionary<int, List<AchievementID>>
	{
		{ 0, new List<AchievementID> { AchievementID.CHALLENGE_M3_BOAT_B_1, AchievementID.CHALLENGE_M3_BOAT_B_2, AchievementID.CHALLENGE_M3_BOAT_B_3 } },
		{ 1, new List<AchievementID> { AchievementID.CHALLENGE_M5_RESEARCH_1, AchievementID.CHALLENGE_M5_RESEARCH_2, AchievementID.CHALLENGE_M5_RESEARCH_3 } },
		{ 2, new List<AchievementID> { AchievementID.CHALLENGE_M7_BEER_1, AchievementID.CHALLENGE_M7_BEER_2, AchievementID.CHALLENGE_M7_BEER_3 } },
		{ 3, new List<AchievementID> { AchievementID.CHALLENGE_M8_SELL_1, AchievementID.CHALLENGE_M8_SELL_2, AchievementID.CHALLENGE_M8_SELL_3 } },
	};

	/// <summary>
	/// The challenge achievements on offer, challenge by challenge, so a challenge's gold medal
	/// comes first for it.
	/// </summary>
	public static readonly List<AchievementID> activeAchievements = new List<AchievementID>
	{
		AchievementID.CHALLENGE_M3_BOAT_B_1, AchievementID.CHALLENGE_M3_BOAT_B_2, AchievementID.CHALLENGE_M3_BOAT_B_3,
		AchievementID.CHALLENGE_M5_RESEARCH_1, AchievementID.CHALLENGE_M5_RESEARCH_2, AchievementID.CHALLENGE_M5_RESEARCH_3,
		AchievementID.CHALLENGE_M7_BEER_1, AchievementID.CHALLENGE_M7_BEER_2, AchievementID.CHALLENGE_M7_BEER_3,
		AchievementID.CHALLENGE_M8_SELL_1, AchievementID.CHALLENGE_M8_SELL_2, AchievementID.CHALLENGE_M8_SELL_3,
	};
}
