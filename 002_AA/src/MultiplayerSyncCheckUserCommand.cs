/*
 * Compares a per-tick snapshot of unit ids, unit positions and item storage ticks carried by the
 * command against data stored locally in Game.instance.multiplayerSyncCheckDataDict under the same
 * tick. Serialise and Deserialise handle the tick and the five arrays in one fixed order, and the
 * base class fields come after them. On a non-host in a networked game, Process checks each array
 * by length and then element by element, and logs every mismatch. Any failure is reported once to
 * GameNetworkManager as a client desync.
 */
using UnityEngine;


public class MultiplayerSyncCheckUserCommand : UserCommand
{
    /// <summary>
    /// Game tick the snapshot belongs to, and the key looked up in multiplayerSyncCheckDataDict.
    /// </summary>
    private int tick;
    /// <summary>
    /// The position arrays are indexed like this one, which is why a position mismatch log also
    /// prints unitUIds[i].
    /// </summary>
    private int[] unitUIds;
    private int[] unitPosXs;
    private int[] unitPosYs;

    private int[] itemUIds;
    private int[] itemLastCurrentStorageAddedTicks;

    /// <summary>
    /// Serialise does not write this field, so an instance rebuilt by Deserialise keeps false and
    /// takes the comparison path in Process.
    /// </summary>
    private bool isHost;

    /// <summary>
    /// The setter discards any assignment, so this command always reports type id 160.
    /// </summary>
    public override byte byteTypeId { get => 160; set { } }

    public MultiplayerSyncCheckUserCommand()
    {
    }
    public MultiplayerSyncCheckUserCommand(int tick, int[] unitUIds, int[] unitPosXs, int[] unitPosYs, int[] itemUIds, int[] itemLastCurrentStorageAddedTicks, bool isHost)
    {
        this.tick = tick;
        this.unitUIds = unitUIds;
        this.unitPosXs = unitPosXs;
        this.unitPosYs = unitPosYs;

        this.itemUIds = itemUIds;
        this.itemLastCurrentStorageAddedTicks = itemLastCurrentStorageAddedTicks;

        this.isHost = isHost;
    }

    public override bool Process()
    {
        // The host only logs the snapshot tick next to its current tick and compares nothing.
        if (isHost)
        {
            Debug.LogFormat("#MULTIPLAYER SYNC CHECK# [{0}] Host! {1}", tick, Game.instance.gameTick);
            return true;
        }

        // In single player there is nothing to compare against, so the command succeeds without
        // checks.
        if(Game.instance.networkMode == Game.NetworkMode.SINGLE_PLAYER)
        {
            return true;
        }

        // Returns false when no local data is stored for this tick; in that case there is no
        // comparison and no desync report.
        if (!Game.instance.multiplayerSyncCheckDataDict.TryGetValue(tick, out var data))
        {
            return false;
        }

        // Stays true only if every length and element check below passes; a failed check does not
        // stop the later arrays from being checked.
        bool allGood = true;

        // The log messages label the stored data as host and the command's own arrays as local. A
        // length mismatch skips the element loop: for example, 3 stored ids against 4 carried ones
        // logs one length error and compares no elements.
        if (data.unitUIds.Length != unitUIds.Length)
        {
            Debug.LogErrorFormat("DESYNC!!! [{0}] unitUIds Length don't match! host: {1}, local: {2}", tick, data.unitUIds.Length, unitUIds.Length);
            allGood = false;
        }
        else
        {
            for(int i = 0; i < unitUIds.Length; ++i)
            {
                if(unitUIds[i] != data.unitUIds[i])
                {
                    allGood = false;
                    Debug.LogErrorFormat("DESYNC!!! [{0}] Unit UID[{1}] mismatch, host:{2}, local:{3}", Game.instance.gameTick, i, data.unitUIds[i], unitUIds[i]);
                    // Only the first differing index of each array is logged.
                    break;
                }
            }
        }

        if (data.unitPosXs.Length != unitPosXs.Length)
        {
            Debug.LogErrorFormat("DESYNC!!! [{0}] unitPosXs Length don't match! host: {1}, local: {2}", tick, data.unitPosXs.Length, unitPosXs.Length);
            allGood = false;
        }
        else
        {
            for(int i = 0; i < unitPosXs.Length; ++i)
            {
                if(unitPosXs[i] != data.unitPosXs[i])
                {
                    allGood = false;

                    Debug.LogErrorFormat("DESYNC!!! [{0}] Unit PosX[{1}] mismatch, host:{2}, local:{3}, unit uid: {4}", Game.instance.gameTick, i, data.unitPosXs[i], unitPosXs[i], unitUIds[i]);
                    break;
                }
            }
        }

        if(data.unitPosYs.Length != unitPosYs.Length)
        {
            Debug.LogErrorFormat("DESYNC!!! [{0}] unitPosYs Length don't match! host: {1}, local: {2}", tick, data.unitPosYs.Length, unitPosYs.Length);
            allGood = false;
        }
        else
        {
            for(int i = 0; i < unitPosYs.Length; ++i)
            {
                if(unitPosYs[i] != data.unitPosYs[i])
                {
                    allGood = false;
                    Debug.LogErrorFormat("DESYNC!!! [{0}] Unit PosY[{1}] mismatch, host:{2}, local:{3}, unit uid: {4}", Game.instance.gameTick, i, data.unitPosYs[i], unitPosYs[i], unitUIds[i]);
                    break;
                }
            }
        }

        if (data.itemUIds.Length != itemUIds.Length)
        {
            Debug.LogErrorFormat("DESYNC!!! [{0}] itemUIds Length don't match! host: {1}, local: {2}", tick, data.itemUIds.Length, itemUIds.Length);
            allGood = false;
        }
        else
        {
            for(int i = 0; i < itemUIds.Length; ++i)
            {
                if(itemUIds[i] != data.itemUIds[i])
                {
                    allGood = false;
                    Debug.LogErrorFormat("DESYNC!!! [{0}] Item UID[{1}] mismatch A, host:{2}, local:{3}", Game.instance.gameTick, i, data.itemUIds[i], itemUIds[i]);
                    break;
                }
            }
        }

        if(data.itemLastCurrentStorageAddTicks.Length != itemLastCurrentStorageAddedTicks.Length)
        {
            Debug.LogErrorFormat("DESYNC!!! [{0}] itemLastCurrentStorageAddedTicks Length don't match! host: {1}, local: {2}", tick, data.itemLastCurrentStorageAddTicks.Length, itemLastCurrentStorageAddedTicks.Length);
            allGood = false;
        }
        else
        {
            for(int i = 0; i < itemLastCurrentStorageAddedTicks.Length; ++i)
            {
                if(itemLastCurrentStorageAddedTicks[i] != data.itemLastCurrentStorageAddTicks[i])
                {
                    allGood = false;
                    Debug.LogErrorFormat("DESYNC!!! [{0}] Item UID[{1}] mismatch B, host:{2}, local:{3}", Game.instance.gameTick, i, data.itemLastCurrentStorageAddTicks[i], itemLastCurrentStorageAddedTicks[i]);
                    break;
                }
            }
        }

        if (allGood)
        {
            Debug.LogFormat("#MULTIPLAYER SYNC CHECK# [{0}] Client Has Passed!", Game.instance.gameTick);
        }
        else
        {
            // However many checks failed, the command registers a single desync.
            MiroRix.Network.GameNetworkManager.instance.RegisterClientDesync();
        }

        // Returns true whether or not the check passed; a failure is signalled only through
        // RegisterClientDesync.
        return true;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The field order here must match Deserialise exactly, because each call returns the
        // offset where the next value starts.
        offset = DataEncoder.Encode(tick, buffer, offset);

        offset = DataEncoder.EncodeNullable(unitUIds, buffer, offset);
        offset = DataEncoder.EncodeNullable(unitPosXs, buffer, offset);
        offset = DataEncoder.EncodeNullable(unitPosYs, buffer, offset);

        offset = DataEncoder.EncodeNullable(itemUIds, buffer, offset);
        offset = DataEncoder.EncodeNullable(itemLastCurrentStorageAddedTicks, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out tick, buffer, offset);

        // All five arrays use the Nullable variants, matching EncodeNullable in Serialise.
        offset = DataEncoder.DecodeNullable(out unitUIds, buffer, offset);
        offset = DataEncoder.DecodeNullable(out unitPosXs, buffer, offset);
        offset = DataEncoder.DecodeNullable(out unitPosYs, buffer, offset);

        offset = DataEncoder.DecodeNullable(out itemUIds, buffer, offset);
        offset = DataEncoder.DecodeNullable(out itemLastCurrentStorageAddedTicks, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
