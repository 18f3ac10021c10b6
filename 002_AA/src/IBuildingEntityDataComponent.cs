/// <summary>
/// A building data component that takes part in the building's life and in its workers' jobs: the
/// building forwards these calls to every component that implements it.
/// </summary>
public interface IBuildingEntityDataComponent
{
    void OnConstructionComplete();
    void OnDestructionStart();
    void OnDestructionComplete();
    void OnCaptured();
    void OnCancelConstruction();
    /// <summary>
    /// Returns true when the idle utility unit was given a job.
    /// </summary>
    bool OnIdleUtilityUnit(Unit unit);
    /// <summary>
    /// Returns true when the idle worker unit was given a job.
    /// </summary>
    bool OnIdleWorkerUnit(Unit unit);
    void OnWorkerUnitReachWork(Unit unit);
    void OnCompleteWorkerProcessing(Unit unit);
    void CustomUpdate();
}
