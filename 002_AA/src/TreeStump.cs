/*
 * A flora that schedules its own removal on creation, after the codex's stump lifetime, and
 * destroys itself when that action arrives.
 */
using UnityEngine;

public class TreeStump : Flora
{
    public override void OnCreation(FloorTileLayer mainBaseLayer, FloorIntVector2 rotation, Vector3 subPosition = default(Vector3), float subRotation = 0f, float presetScale = 1f, Color presetColor1 = default(Color), float presetColour2Factor = 1f, Color presetColor2 = default(Color))
    {
        base.OnCreation(mainBaseLayer, rotation, subPosition, subRotation, presetScale, presetColor1, presetColour2Factor, presetColor2);
        // Timestamp data is created here before the removal is marked, because Flora creates it
        // only in Plant.
        this.CreateTimestampData();
        this.timestampData.MarkNextTimestamp(TimestampAction.FLORA_TREE_STUMP_REMOVE, Game.instance.codex.globalInfo.treeStumpLifetime, null);
    }

    public override bool ProcessAction(int action)
    {
        // When the base handles an action this returns true. Only action 70 destroys the stump.
        if (base.ProcessAction(action))
        {
            return true;
        }
        // Action 70 destroys the stump through the game and reports the action as handled.
        if (action == 70)
        {
            Game.instance.DestroyFlora(this);
            return true;
        }
        return false;
    }
}
