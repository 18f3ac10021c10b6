/// <summary>
/// The objectives of the first tutorial's chain (TutorialManager), in the order the chain
/// reaches them.
/// </summary>
public static class TutorialObjective
{
	public enum Type
	{
		BUILD_HEADQUARTERS,
		BUILD_PATH,
		BUILD_RESIDENCE,
		BUILD_WELL,
		BUILD_LUMBERJACK,
		BUILD_SAWMILL,
		BUILD_FOOD_SOURCE,
		BUILD_WATCHTOWER,
		HAVE_FUN_1,
		HAVE_FUN_2,
		HAVE_FUN_3,
	}
}
