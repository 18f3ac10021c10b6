using MiroRix.UI;

/// <summary>
/// isTimeLimit: the group being added to is one of the time-limit groups. scenarioVictoryId: in
/// the map editor, the goal type picked for the scenario being edited.
/// </summary>
public class CreateVictoryConditionWindowParams : WindowParams
{
    public bool isTimeLimit;
    public ScenarioVictoryID scenarioVictoryId;
}
