/// <summary>
/// Flora types: trees, stumps, rocks, mountains and placed objects such as runestones.
/// </summary>
public enum FloraID
{
	FIR_TREE,
	FIR_TREE_STUMP,
	SMALL_ROCK,
	CYPRESS_TREE,
	CACTUS_TREE,
	PALM_TREE,
	CACTUS_BUSH,
	CYPRESS_TREE_STUMP,
	CACTUS_TREE_STUMP,
	GUM_TREE_STUMP,
	SNOWMAN,
	ROCK_2_2_A,
	ROCK_2_2_B,
	MOUNTAIN_2_2_A,
	MOUNTAIN_2_2_B,
	MOUNTAIN_2_2_C,
	MOUNTAIN_2_2_C_TALL,
	MOUNTAIN_2_1_A,
	MOUNTAIN_3_3_A,
	Crashed_Colony_Ship,
	MOUNTAIN_NATURAL_RESOURCE_MINE_3_3_A,
	Small_Runestone,
	Large_Runestone
}
