/*
 * Window parameters that carry a scenario type and a scenario game.
 */
using System;

public class PlayScenarioDifficultyWindowParams : MiroRix.UI.WindowParams
{
	public ScenarioGame.Type scenarioType;
	public ScenarioGame scenarioGame;
}
