using UnityEngine;

public class HeightOccupationIndicatorRender : AssetPoolItem
{
	/// <summary>
	/// Holds a normal group and an error group; this class does nothing else with them.
	/// </summary>
	public GameObject defaultGrp;
	public GameObject errorGrp;
}
