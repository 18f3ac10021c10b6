/// <summary>
/// One recurring task of an AI player. AI2LogicData runs one job per pass: every job's
/// totalPriority grows by its current priority weight each pass, the job with the largest total
/// runs, and its total goes back to 0. A job raises itself to High when it has urgent work, so it
/// comes round sooner. byteTypeId is the job's Type and tags it in saved data.
/// </summary>
public abstract class AI2Job : IExtSerialisable
{
    /// <summary>
    /// Saved as a byte; existing numbers must not change.
    /// </summary>
    public enum Type
    {
        ResourceBalance = 0,
        SitePlanning = 1,
        TechResearch = 2,
        TerritoryExpansion = 3,
        CheckBuildingFlags = 20,
        CheckBuildingPriorities = 21,
        CheckFarmFields = 22,
        CheckBuildingEfficiency = 23,
        CheckBoatBuildings = 24,
        _None = 255
    }

    public enum PriorityType
    {
        Low,
        High
    }

    /// <summary>
    /// Weight added to totalPriority per pass for Low and High.
    /// </summary>
    private const int LOW_PRIORITY_WEIGHT = 1;
    private const int HIGH_PRIORITY_WEIGHT = 10;

    public AI2LogicData logicData;
    public Player player;
    public PriorityType currentPriority = PriorityType.Low;
    public int totalPriority;

    public abstract byte byteTypeId { get; set; }

    public Type type { get { return (Type)byteTypeId; } }

    public void OnCreation(AI2LogicData logicData)
    {
        this.logicData = logicData;
        this.player = logicData.player;
    }

    public virtual void OnPostDeserialise(AI2LogicData logicData)
    {
        this.logicData = logicData;
        this.player = logicData.player;
    }

    /// <summary>
    /// Called for each building the AI player creates.
    /// </summary>
    public virtual void OnBuildingCreated(Building building)
    {
    }

    /// <summary>
    /// Does the job's work once. Returns false when the work is unfinished, so the job keeps its
    /// accumulated priority and runs again on the next pass.
    /// </summary>
    public abstract bool Process(ref AI2JobProcessLog processLog);

    public void SetCurrentPriority(PriorityType priorityType)
    {
        currentPriority = priorityType;
    }

    public void ProcessPriority()
    {
        totalPriority += currentPriority == PriorityType.High ? HIGH_PRIORITY_WEIGHT : LOW_PRIORITY_WEIGHT;
    }

    public void ClearTotalPriority()
    {
        totalPriority = 0;
    }

    /// <summary>
    /// Adds a message to the log of the run in progress, when that run is logging.
    /// </summary>
    protected void Log(string category, string message)
    {
        AI2JobProcessLog processLog = logicData.currentProcessLog;
        if (processLog != null && processLog.shouldLog)
        {
            processLog.AddMessage(category + " " + message);
        }
    }

    public override string ToString()
    {
        return ReusableData.FormatString("AI2Job[{0}] priority:{1} total:{2}", type, currentPriority, totalPriority);
    }

    public virtual int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(currentPriority, buffer, offset);
        offset = DataEncoder.Encode(totalPriority, buffer, offset);
        return offset;
    }

    public virtual int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out currentPriority, buffer, offset);
        offset = DataEncoder.Decode(out totalPriority, buffer, offset);
        return offset;
    }
}
