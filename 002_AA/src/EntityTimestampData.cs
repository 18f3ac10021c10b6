/*
 * Timed actions of an entity: each TimestampAction has at most one pending tick. All pending
 * timestamps of the running game sit in one schedule ordered by tick (then by entity uid, so runs
 * repeat exactly); the game calls ProcessDueTimestamps every tick, and each due action goes to its
 * entity's ProcessAction. ClearSchedule empties it for a new game.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntityTimestampData : EntityDataComponent
{
    /// <summary>
    /// Pending actions and the tick at which each falls due; callers look them up by int or by
    /// TimestampAction.
    /// </summary>
    public class ActionTickDict : Dictionary<int, int>
    {
        public bool TryGetValue(TimestampAction action, out int tick)
        {
            return TryGetValue((int)action, out tick);
        }
    }

    public ActionTickDict actionTimestampDict = new ActionTickDict();

    static readonly SortedDictionary<(int tick, int uid, int action), EntityTimestampData> schedule = new SortedDictionary<(int, int, int), EntityTimestampData>();

    public EntityTimestampData()
    {
        typeId = TypeID.Timestamp;
    }

    /// <summary>
    /// Schedules the action the given number of seconds from now (at least one tick), or at
    /// presetTick when given, replacing any pending one. Returns the due tick.
    /// </summary>
    public int MarkNextTimestamp(TimestampAction action, float seconds, int? presetTick = null)
    {
        int tick = presetTick ?? Game.instance.gameTick + Mathf.Max(1, Mathf.RoundToInt(seconds * CoreManager.ticksPerSecond));
        RemoveNextTimestamp(action);
        actionTimestampDict[(int)action] = tick;
        schedule[(tick, entity.uid, (int)action)] = this;
        return tick;
    }

    public int ReplaceNextTimestamp(TimestampAction action, float seconds)
    {
        return MarkNextTimestamp(action, seconds);
    }

    public void RemoveNextTimestamp(TimestampAction action)
    {
        if (actionTimestampDict.TryGetValue((int)action, out int tick))
        {
            actionTimestampDict.Remove((int)action);
            schedule.Remove((tick, entity.uid, (int)action));
        }
    }

    public bool HasActionTimestamp(TimestampAction action)
    {
        return actionTimestampDict.ContainsKey((int)action);
    }

    public void ClearNextTimestamps()
    {
        foreach (KeyValuePair<int, int> pair in actionTimestampDict)
            schedule.Remove((pair.Value, entity.uid, pair.Key));
        actionTimestampDict.Clear();
    }

    public static void ProcessDueTimestamps(int gameTick)
    {
        while (schedule.Count > 0)
        {
            KeyValuePair<(int tick, int uid, int action), EntityTimestampData> first = default;
            foreach (KeyValuePair<(int tick, int uid, int action), EntityTimestampData> pair in schedule)
            {
                first = pair;
                break;
            }
            if (first.Key.tick > gameTick)
                return;
            schedule.Remove(first.Key);
            EntityTimestampData data = first.Value;
            data.actionTimestampDict.Remove(first.Key.action);
            if (!data.entity.isDestroyed)
                data.entity.ProcessAction(first.Key.action);
        }
    }

    public static void ClearSchedule()
    {
        schedule.Clear();
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        foreach (KeyValuePair<int, int> pair in actionTimestampDict)
            schedule[(pair.Value, entity.uid, pair.Key)] = this;
    }

    public override void OnDestroy()
    {
        ClearNextTimestamps();
        base.OnDestroy();
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(actionTimestampDict.Count, buffer, offset);
        foreach (KeyValuePair<int, int> pair in actionTimestampDict)
        {
            offset = DataEncoder.Encode(pair.Key, buffer, offset);
            offset = DataEncoder.Encode(pair.Value, buffer, offset);
        }
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int count;
        offset = DataEncoder.Decode(out count, buffer, offset);
        actionTimestampDict.Clear();
        for (int i = 0; i < count; i++)
        {
            int action, tick;
            offset = DataEncoder.Decode(out action, buffer, offset);
            offset = DataEncoder.Decode(out tick, buffer, offset);
            actionTimestampDict[action] = tick;
        }
        return base.Deserialise(buffer, offset);
    }
}
