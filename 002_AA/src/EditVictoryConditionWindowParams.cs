/*
 * Carries the victory condition that EditVictoryConditionWindow opens to edit.
 */
using MiroRix.UI;

public class EditVictoryConditionWindowParams : WindowParams
{
    /// <summary>
    /// Its type picks the edit row; any other type gets none.
    /// </summary>
    public ScenarioVictoryConditionInfo scenarioVictoryConditionInfo;
}
