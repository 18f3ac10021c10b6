/*
 * Carries the match settings that the scenario chooser window edits in place.
 */
using MiroRix.UI;

public class HostMultiplayerChooseScenarioWindowParams : WindowParams
{
    public MultiplayerGameSettings multiplayerGameSettings;
}
