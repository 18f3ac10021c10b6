/// <summary>
/// Gives soldiers their own idle routine and records the tick at which fire preparation began,
/// clearing it when loading starts and saving it ahead of the base Unit data.
/// </summary>
public class SoldierUnit : Unit
{
	#region Activities

    protected override bool OnDoIdleActivity()
    {
        if (base.OnDoIdleActivity())
        {
            // Seeded by uid; values below 5 choose IDLING_1 for 4 to 7, others IDLING_2 for 1 to
            // 1.6.
            int randomActivityValue = ownerData.owner.GetRandomRange(1, 10, uid);
            float activityTime = 2f;

            if (randomActivityValue < 5)
            {
                activityTime = ownerData.owner.GetRandomRange(4.0f, 7f, 0);
                subState = SubState.IDLING_1;
            }
            else
            {
                activityTime = ownerData.owner.GetRandomRange(1f, 1.6f, 0);
                subState = SubState.IDLING_2;
            }

            StartIdleActivity(activityTime);
            return true;
        }
        return false;
    }

    protected override void OnCompleteIdleActivity(float minRndLength = -1f, float maxRndLength = -1f)
    {
        // Ignores the caller's bounds and always passes 8 and 12 to the base.
        base.OnCompleteIdleActivity(8f, 12f);
    }

    #endregion

    public int startedPreparingFireTick = -1;

    public override void StartWorkerProcessing(float processTime, SubState subState = SubState._NONE)
    {
		if (subState == SubState.SOLDIER_LOADING)
		{
			startedPreparingFireTick = -1;
		}
		else if (subState == SubState.SOLDIER_PREPARING_FIRE && startedPreparingFireTick < 0)
		{
			// Only the first preparing call stamps the tick: preparing at tick 500 then 520 keeps
			// 500 until SOLDIER_LOADING resets it to -1.
			startedPreparingFireTick = Game.instance.gameTick;
		}
		base.StartWorkerProcessing(processTime, subState);
	}

    public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(startedPreparingFireTick, buffer, offset);
		
		return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        if (Game.instance.currentBundleVersion >= 244)
        {
            offset = DataEncoder.Decode(out startedPreparingFireTick, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
