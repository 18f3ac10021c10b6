using MiroRix.UI;

/// <summary>
/// isTimeLimit: the group being added to is one of the time-limit groups.
/// </summary>
public class CreateVictoryConditionWindowParams : WindowParams
{
    public bool isTimeLimit;
}
