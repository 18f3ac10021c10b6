/// <summary>
/// Why a building's worker stands idle, as reported by its production data.
/// </summary>
public class BuildingIdleWorkerReason
{
    public enum ReasonType
    {
        None = 0,
        NoInputItems,
        NoOutputRoom,
        NoNaturalResources,
        LumberjackNoTrees,
        ProductionDisabled,
    }

    public ReasonType reasonType;

    public BuildingIdleWorkerReason(ReasonType reasonType = ReasonType.None)
    {
        this.reasonType = reasonType;
    }
}
