/// <summary>
/// Techs researched at the start of a sandbox game: none (research as usual) or all.
/// </summary>
public enum GameSettingTechResearch
{
	NONE,
	ALL,
}
