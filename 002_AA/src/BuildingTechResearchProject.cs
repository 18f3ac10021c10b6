/*
 * A tech being researched in a building: the items it consumes (its running costs) and the
 * research time worked so far, with a history of how productive the work was (per record of the
 * day, per day of the last four weeks, and over the whole project) for the stats graph.
 */
using System.Collections.Generic;

public class BuildingTechResearchProject : ISerialisable
{
    public const int TICKS_PER_SECOND = 60;
    public const int WEEK_RECORD_COUNT = 28;

    public TechID techId;
    public List<RunningCost> runningCosts = new List<RunningCost>();
    public int researchedTicks;
    public int totalTicks = 1;
    /// <summary>The game tick the research started on.</summary>
    public int startResearchTick;
    public List<float> productivityFactorDayHistories = new List<float>();
    public List<float> productivityFactorWeekHistories = new List<float>();
    public List<float> productivityFactorAllTimeHistories = new List<float>();

    int dayRecordCount;
    float dayRecordSum;

    public void OnCreation(TechID techId)
    {
        this.techId = techId;
        startResearchTick = Game.instance.gameTick;
        TechInfo info = Game.instance.codex.GetTechInfo(techId);
        runningCosts = Cost.CreateRunningCosts(info != null ? info.costs : new List<Cost>());
        totalTicks = UnityEngine.Mathf.Max(1, UnityEngine.Mathf.CeilToInt((info != null ? info.researchTime : 0f) * TICKS_PER_SECOND));
    }

    /// <summary>
    /// The share of the research time worked, from 0 to 1.
    /// </summary>
    public float GetProgress()
    {
        return UnityEngine.Mathf.Clamp01(researchedTicks / (float)totalTicks);
    }

    /// <summary>
    /// Adds worked time. Returns true once the research time is complete.
    /// </summary>
    public bool AddProgress(int ticks)
    {
        researchedTicks = System.Math.Min(totalTicks, researchedTicks + ticks);
        return researchedTicks >= totalTicks;
    }

    /// <summary>
    /// Records how productive the research was (0 to 1) for the stats graph. A day's worth of
    /// records becomes one week entry (their average).
    /// </summary>
    public void RecordProductivityFactor(float factor)
    {
        int recordsPerDay = UnityEngine.Mathf.Max(1, Game.instance.codex.playerInfo.buildingProductionRecordsPerDay);
        productivityFactorDayHistories.Add(factor);
        while (productivityFactorDayHistories.Count > recordsPerDay)
            productivityFactorDayHistories.RemoveAt(0);
        productivityFactorAllTimeHistories.Add(factor);
        dayRecordSum += factor;
        if (++dayRecordCount >= recordsPerDay)
        {
            productivityFactorWeekHistories.Add(dayRecordSum / dayRecordCount);
            while (productivityFactorWeekHistories.Count > WEEK_RECORD_COUNT)
                productivityFactorWeekHistories.RemoveAt(0);
            dayRecordCount = 0;
            dayRecordSum = 0f;
        }
    }

    /// <summary>Average productivity over the records of the last day (0 before any).</summary>
    public float lastDayProductivityFactor { get { return Average(productivityFactorDayHistories); } }

    /// <summary>Average productivity over the daily records of the last four weeks.</summary>
    public float lastWeekProductivityFactor { get { return Average(productivityFactorWeekHistories); } }

    /// <summary>Average productivity over the whole project.</summary>
    public float totalProductivityFactor { get { return Average(productivityFactorAllTimeHistories); } }

    static float Average(List<float> values)
    {
        if (values.Count == 0)
            return 0f;
        float sum = 0f;
        foreach (float value in values)
            sum += value;
        return sum / values.Count;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("TechResearchProject[{0} {1}/{2}]", techId, researchedTicks, totalTicks);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(techId, buffer, offset);
        offset = DataEncoder.EncodeList(runningCosts, buffer, offset);
        offset = DataEncoder.Encode(researchedTicks, buffer, offset);
        offset = DataEncoder.Encode(totalTicks, buffer, offset);
        offset = DataEncoder.Encode(startResearchTick, buffer, offset);
        offset = DataEncoder.Encode(productivityFactorDayHistories, buffer, offset);
        offset = DataEncoder.Encode(productivityFactorWeekHistories, buffer, offset);
        offset = DataEncoder.Encode(productivityFactorAllTimeHistories, buffer, offset);
        offset = DataEncoder.Encode(dayRecordCount, buffer, offset);
        offset = DataEncoder.Encode(dayRecordSum, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out techId, buffer, offset);
        offset = DataEncoder.DecodeList(out runningCosts, buffer, offset);
        offset = DataEncoder.Decode(out researchedTicks, buffer, offset);
        offset = DataEncoder.Decode(out totalTicks, buffer, offset);
        offset = DataEncoder.Decode(out startResearchTick, buffer, offset);
        offset = DataEncoder.Decode(out productivityFactorDayHistories, buffer, offset);
        offset = DataEncoder.Decode(out productivityFactorWeekHistories, buffer, offset);
        offset = DataEncoder.Decode(out productivityFactorAllTimeHistories, buffer, offset);
        offset = DataEncoder.Decode(out dayRecordCount, buffer, offset);
        offset = DataEncoder.Decode(out dayRecordSum, buffer, offset);
        return offset;
    }
}
