/*
 * Records one problem found when checking a scenario, with its severity and the entity or player
 * it concerns, and turns it into a message and a camera jump.
 */
using System;

public class ScenarioGameVerificationError
{
	public enum Type
	{
		No_Playable_Players,
		Unset_Starting_Player_Position,
		Invalid_Starting_Player_Position,
		No_Title,
		No_Thumbnail,
		Domination_No_Enemies,
		Cash_Goal_No_Market,
		Unreachable_Mountain_Mines,
		Local_Mod_Activated,
		No_Victory_Conditions
	}

	public enum Level
	{
		BLOCKER,
		WARNING
	}

	public Type type;
	public Level level;
	public Entity entity;
	public ScenarioPlayer scenarioPlayer;
	
	public string GetName()
	{	
		// The lexicon text may hold <ent> and <p> placeholders; each is filled only when its
		// entity or player is set, otherwise it stays as written.
		string name = Lexicon.GetName(type);
	
		if (entity != null)
		{
			name = name.Replace("<ent>", entity.GetName());
		}
		
		if (scenarioPlayer != null)
		{
			name = name.Replace("<p>", scenarioPlayer.name);
		}
		
		return name;
	}
	
	public void GoToLocation()
	{
		// An entity takes priority over the player's start marker; with neither one, the camera
		// stays put.
		if (entity != null)
		{
			CameraManager.instance.CentreOnFloorPosition(entity, 0.35f);
		}
		else if (scenarioPlayer != null && scenarioPlayer.GetStartMarker() != null)
		{
			CameraManager.instance.CentreOnFloorPosition(scenarioPlayer.GetStartMarker().occupierData.mainBaseLayer.coord);
		}
	}

	public override string ToString()
	{
		return ReusableData.FormatString("ScenarioGameVerificationError[{0}]", type);
	}
}
