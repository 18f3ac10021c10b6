/*
 * Grass always reports full growth, whatever its state.
 */
using UnityEngine;

public class Grass : Flora
{
    public override float GetGrowthProgress()
    {
        return 1f;
    }
}
