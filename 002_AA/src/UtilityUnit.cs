/// <summary>
/// Unit that, on each idle activity the base allows, picks one of two idle sub-states at random,
/// and that always completes idles with a 6 to 14 range.
/// </summary>
public class UtilityUnit : Unit
{
    protected override bool OnDoIdleActivity()
    {
        if (base.OnDoIdleActivity())
        {
            // The first draw is seeded with the unit's uid; a result below 5 picks IDLING_1 with a
            // 2 to 5 duration, otherwise IDLING_2 with 0.8 to 1.6, so 4.25 is always replaced.
            int randomRange = ownerData.owner.GetRandomRange(1, 10, uid);
            float num = 4.25f;

            if (randomRange < 5)
            {
                num = ownerData.owner.GetRandomRange(2f, 5f, 0);
                subState = SubState.IDLING_1;
            }
            else
            {
                num = ownerData.owner.GetRandomRange(0.8f, 1.6f, 0);
                subState = SubState.IDLING_2;
            }

            StartIdleActivity(num);
            return true;
        }
        return false;
    }

    protected override void OnCompleteIdleActivity(float minRndLength = -1f, float maxRndLength = -1f)
    {
        // Whatever range the caller passes, the base always receives 6 and 14.
        base.OnCompleteIdleActivity(6f, 14f);
    }
}
