/*
 * Plain data holder for UI overrides: construction grid buildings, tech category order, UI specs
 * and a rail-tunnel toggle. Its lists start null.
 */
using System.Collections.Generic;

public class UIOverrideInfo
{
    public List<BuildingID> constructionGridBuildingIds;
    public List<TechCategory> techCategoryOrderIds;
    public UISettingsManager.GlobalStorageUISpec globalStorageUISpec;
    public UISettingsManager.BuildingCategoryUISpec buildCategorySpec;
    public UISettingsManager.BuildingWeightingsUISpec buildingWeightingsSpec;
    public bool isRailTunnelsEnabled;
}
