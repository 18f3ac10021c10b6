using Newtonsoft.Json;

/// <summary>
/// The choices a sandbox game starts with: the map (a shipped scenario by id, a user or workshop
/// file, or a random map from mapGenerationSettings) and the sandbox rules. Kept in the user's
/// profile between games; the loaded scenario is not.
/// </summary>
public class SandboxGameSettings
{
	public ScenarioGame.Type scenarioGameType = ScenarioGame.Type.Core;
	public ScenarioID scenarioId;
	public string scenarioFilename = "";
	public string scenarioRootDirectory = "";
	public MapGenerationSettings mapGenerationSettings;

	[JsonIgnore]
	public ScenarioGame loadedScenario;

	public GameSettingAI aiSetting = GameSettingAI.OFF;
	public GameSettingTechResearch techResearchSetting = GameSettingTechResearch.NONE;
	public GameSettingFogOfWar fogOfWarSetting = GameSettingFogOfWar.ON;
	public GameSettingTerritory territorySetting = GameSettingTerritory.DEFAULT;
	public GameSettingMarket marketSetting = GameSettingMarket.ON;
	public GameSettingFreeConstruction freeConstructionSetting = GameSettingFreeConstruction.OFF;
	public GameSettingFreeLandRoutes freeLandRoutesSetting = GameSettingFreeLandRoutes.OFF;
	public GameSettingUnlimitedSpacePorts unlimitedSpacePortsSetting = GameSettingUnlimitedSpacePorts.OFF;
	public GameSettingUnlimitedMonuments unlimitedMonumentsSetting = GameSettingUnlimitedMonuments.OFF;
	public GameSettingUnrestrictedElevatedRail unrestrictedElevatedRail = GameSettingUnrestrictedElevatedRail.OFF;
	public GameSettingFreeResourceCreation freeResourceCreation = GameSettingFreeResourceCreation.OFF;

	public override string ToString()
	{
		return ReusableData.FormatString("SandboxGameSettings - scenarioGameType: {0}, scenarioId: {1}, scenarioFilename: {2}, ai: {3}", scenarioGameType, scenarioId, scenarioFilename, aiSetting);
	}
}
