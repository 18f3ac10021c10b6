/*
 * A flora entity that a player controls when all of its additional base layers lie on tiles they
 * own. Gaining control gives the runestone to the player's victory-point data and schedules a
 * repeating timestamp. Each time action 140 arrives, RegisterPoint pays points and schedules the
 * next one. Losing control removes the runestone from the player and cancels the pending
 * timestamp. The controller is saved as a one-byte game id, with byte.MaxValue meaning none, and
 * resolved in OnPostDeserialise.
 */
using System;
using UnityEngine;

public class Runestone : Flora
{
    public Player controllingPlayer;

    private byte ppControllingPlayerGameUId = byte.MaxValue;

    private int currentPointStartedTick = 0;

    public RunestoneInfo GetInfo()
    {
        return base.GetInfo<RunestoneInfo>();
    }

    public override void OnPostDeserialise()
    {
        if (this.ppControllingPlayerGameUId != byte.MaxValue)
        {
            this.controllingPlayer = Game.instance.playerManager.GetPlayerByGameId(this.ppControllingPlayerGameUId);
        }
        // A loaded runestone that has a controller marks its animation dirty, as
        // RegisterPlayerControl does on gaining control.
        if (this.controllingPlayer != null)
        {
            this.SetDirty(EntityDirtyType.ANIMATION);
        }
        base.OnPostDeserialise();
    }

    /// <summary>
    /// A controller is found only when every additional layer has the same owner and that owner is
    /// neither null nor Player.noone. Any unowned layer or second owner gives null, and so does an
    /// empty layer list.
    /// </summary>
    public void RecheckControllingPlayer()
    {
        Debug.LogFormat("RecheckControllingPlayer()", new object[]
        {

        });
        Player controllingPlayer = null;
        foreach (FloorTileLayer floorTileLayer in this.occupierData.additionalBaseLayers)
        {
            Debug.LogFormat("----layer[{1}].parentTile.owner: {0}", new object[]
            {
                    floorTileLayer.parentTile.owner,
                    floorTileLayer.coord
            });
            if (floorTileLayer.parentTile.owner == null || floorTileLayer.parentTile.owner == Player.noone)
            {
                controllingPlayer = null;
                break;
            }
            if (controllingPlayer != null && floorTileLayer.parentTile.owner != controllingPlayer)
            {
                controllingPlayer = null;
                break;
            }
            controllingPlayer = floorTileLayer.parentTile.owner;
        }
        this.RegisterPlayerControl(controllingPlayer);
    }

    public void RegisterPlayerControl(Player player)
    {
        Debug.LogFormat("Runestone.RegisterPlayerControl() - player: {0}", new object[]
        {
                player
        });
        // Registering the same player again, including null when there is already none, returns
        // early, so no events or timestamps repeat.
        if (this.controllingPlayer == player)
        {
            return;
        }
        // The old controller loses the runestone first, so a hand-over between players runs both
        // the lose path and the gain path.
        if (this.controllingPlayer != null)
        {
            this.controllingPlayer.victoryPointData.LoseRunestone(this);
            this.timestampData.RemoveNextTimestamp(TimestampAction.RUNESTONE_REGISTER_POINT);
            this.AddEvent(EntityEvent.Type.RunestoneUncontrolled, 0, null);
        }
        this.controllingPlayer = player;
        if (this.controllingPlayer == null)
        {
            GameEventAggregator.Emit<Runestone>("runestoneControlChanged", this);
            this.UnsetDirty(EntityDirtyType.ANIMATION);
            return;
        }
        // Every player gets a notification, not only the new controller.
        foreach (Player player2 in Game.instance.playerManager.players)
        {
            player2.CreateRunestoneGainedNotification(player, this);
        }
        this.controllingPlayer.victoryPointData.GainRunestone(this);
        this.CreateTimestampData();
        // The cycle's start tick and the scheduled tick together let GetPointProgress measure the
        // cycle.
        this.currentPointStartedTick = Game.instance.gameTick;
        this.timestampData.MarkNextTimestamp(TimestampAction.RUNESTONE_REGISTER_POINT, Mathf.FloorToInt(1800f * this.GetInfo().daysPerPoint), null);
        this.SetDirty(EntityDirtyType.ANIMATION);
        this.AddEvent(EntityEvent.Type.RunestoneControlled, 0, null);
        GameEventAggregator.Emit<Runestone>("runestoneControlChanged", this);
    }

    /// <summary>
    /// This is reached only through action 140, whose timestamp is removed whenever control is
    /// lost, so a controller is set when it runs.
    /// </summary>
    private void RegisterPoint()
    {
        this.controllingPlayer.victoryPointData.EarnPoints(this.GetInfo().pointsPerCycle, this);
        this.currentPointStartedTick = Game.instance.gameTick;
        this.timestampData.MarkNextTimestamp(TimestampAction.RUNESTONE_REGISTER_POINT, Mathf.FloorToInt(1800f * this.GetInfo().daysPerPoint), null);
    }

    /// <summary>
    /// Progress is the elapsed ticks over the cycle from currentPointStartedTick to the tick stored
    /// under action 140. A zero-length cycle counts as complete and a missing entry as 0. Example:
    /// start 3600, due 5400 and now 4050 give 0.25.
    /// </summary>
    public float GetPointProgress()
    {
        if (this.controllingPlayer == null)
        {
            return 0f;
        }
        int num;
        if (this.timestampData.actionTimestampDict.TryGetValue(140, out num))
        {
            if (num == this.currentPointStartedTick)
            {
                return 1f;
            }
            return (float)(Game.instance.gameTick - this.currentPointStartedTick) / (float)(num - this.currentPointStartedTick);
        }
        return 0f;
    }

    public override bool ProcessAction(int action)
    {
        bool result = base.ProcessAction(action);
        // Action 140 pays the points, starts the next cycle and returns true.
        if (action != 140)
        {
            return result;
        }
        this.RegisterPoint();
        return true;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode((this.controllingPlayer == null) ? byte.MaxValue : this.controllingPlayer.gameId, buffer, offset);
        offset = DataEncoder.Encode(this.currentPointStartedTick, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.ppControllingPlayerGameUId, buffer, offset);
        // currentPointStartedTick is read from bundle 1474 on. Older loads keep 0, so their
        // progress is measured from tick zero.
        if (Game.instance.currentBundleVersion >= 1474)
        {
            offset = DataEncoder.Decode(out this.currentPointStartedTick, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
