/// <summary>
/// Victory condition types. None is the default.
/// </summary>
public enum ScenarioVictoryID
{
	None,
	Construct_Building,
	Cash_Money_Balance,
	Domination,
	Most_Cash_Money,
	Most_Victory_Points,
	Victory_Points,
	Researched_Tech,
	Trader_Reputation,
	Recover_Crashed_Colony_Ship,
	Construct_Boat,
	Resource_Storage,
	Hold_Entity_In_Territory,
	zzz_Item_Horder,
	Export_Items,
	zzz_Happy_Residences,
	Tutorial_Complete
}
