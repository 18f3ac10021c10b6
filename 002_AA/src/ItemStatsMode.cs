/// <summary>
/// Time spans that item statistics are shown for.
/// </summary>
public enum ItemStatsMode
{
	NOW,
	LAST_DAY,
	LAST_WEEK,
	LAST_MONTH,
	RESEARCH_PROJECT
}
