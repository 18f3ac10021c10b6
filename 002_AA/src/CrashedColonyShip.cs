/*
 * A flora entity that remembers which player recovered it. On recovery it raises a global event
 * for the local player, an entity event and a notification for that player. The recovering player
 * is saved as a one-byte game id, with byte.MaxValue meaning none. The id is read back into a
 * pending field, and OnPostDeserialise resolves it to a player object before the base class does
 * its own post-load work.
 */
using System;
using UnityEngine;

public class CrashedColonyShip : Flora
{
    public Player recoveringPlayer;

    private byte ppRecoveringPlayerGameUId = 255;

    public override void OnPostDeserialise()
    {
        if (ppRecoveringPlayerGameUId != byte.MaxValue)
        {
            this.recoveringPlayer = Game.instance.playerManager.GetPlayerByGameId(this.ppRecoveringPlayerGameUId);
        }
        base.OnPostDeserialise();
    }

    public void OnRecovered(Player player)
    {
        this.recoveringPlayer = player;
        if (player.IsMe())
        {
            GameEventAggregator.Emit("meCrashedColonyShipRecovered");
        }
        this.AddEvent(EntityEvent.Type.CrashedColonyShipRecovered, 0, null);
        player.AddNotification(new Notification2RecoveredCrashedColonyShip(), this.uid, this.occupierData.mainBaseLayer.coord);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // This byte is written before the base fields, so Deserialise must read it first, which it
        // does for bundles from version 1412 on.
        offset = DataEncoder.Encode((this.recoveringPlayer == null) ? byte.MaxValue : this.recoveringPlayer.gameId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        if (Game.instance.currentBundleVersion >= 1412)
        {
            offset = DataEncoder.Decode(out this.ppRecoveringPlayerGameUId, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
