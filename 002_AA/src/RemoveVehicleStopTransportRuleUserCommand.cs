/*
 * Removes a transport rule from a vehicle stop that belongs to either a boat or a train. The
 * constructor stores uids, using -1 for a missing boat or train. Process checks the boat first,
 * then the train, asks that owner for the stop by uid and removes the rule only if the stop is
 * found. Five fields go to the buffer in a fixed order, matched by Deserialise, before the base
 * fields.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class RemoveVehicleStopTransportRuleUserCommand : UserCommand
{
    #region Overriden from UserCommand <RemoveVehicleStopTransportRuleUserCommand>
    public override byte byteTypeId { get => 26; set { } }

    #endregion
    /// <summary>
    /// -1 means no boat; a boat uid above -1 takes priority over the train uid.
    /// </summary>
    int boatUId = -1;
    int trainUId = -1;
    int vehicleStopUId = -1;

    ItemID itemTypeId;
    TransportRuleType transportRuleType;

    public RemoveVehicleStopTransportRuleUserCommand() { }
    public RemoveVehicleStopTransportRuleUserCommand(TransportBoat boat, Train train, VehicleStop vehicleStop, ItemID itemTypeId, TransportRuleType transportRuleType)
    {
        boatUId = boat != null ? boat.uid : -1;
        trainUId = train != null ? train.uid : -1;
        // Unlike the boat and train, the vehicle stop is dereferenced without a null test, so it
        // is required.
        vehicleStopUId = vehicleStop.uid;

        this.itemTypeId = itemTypeId;
        this.transportRuleType = transportRuleType;
    }

    public override bool Process()
    {
        // Stays null when both owner uids are -1, so the later check returns false.
        VehicleStop vehicleStop = null;
        if (boatUId > -1)
        {
            TransportBoat boat = Game.instance.GetEntityByUId<TransportBoat>(boatUId);
            if (boat == null)
            {
                return false;
            }
            vehicleStop = boat.FindVehicleStopByUId(vehicleStopUId);
        }
        else if (trainUId > -1)
        {
            Train train = Game.instance.GetEntityByUId<Train>(trainUId);
            if (train == null)
            {
                return false;
            }
            vehicleStop = train.FindVehicleStopByUId(vehicleStopUId);
        }

        // Covers both a stop uid the owner does not have and the case where neither owner was set.
        if (vehicleStop == null)
        {
            return false;
        }

        vehicleStop.RemoveTransportRule(itemTypeId, transportRuleType);

        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - boatUId: {1}, trainUId: {2}, vehicleStopUId: {3}", base.ToString(), boatUId, trainUId, vehicleStopUId);
    }

    /// <summary>
    /// Keep field order identical to Deserialise; each call returns the offset past its own bytes.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(boatUId, buffer, offset);
        offset = DataEncoder.Encode(trainUId, buffer, offset);
        offset = DataEncoder.Encode(vehicleStopUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(transportRuleType, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out boatUId, buffer, offset);
        offset = DataEncoder.Decode(out trainUId, buffer, offset);
        offset = DataEncoder.Decode(out vehicleStopUId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out transportRuleType, buffer, offset);

        return base.Deserialise(buffer, offset);
    }

}
