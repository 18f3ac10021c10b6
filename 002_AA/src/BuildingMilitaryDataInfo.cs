/*
 * Holds a military building's ownership, combat, repair and burn settings and encodes them in a
 * byte buffer before the base component data. Attack and repair item costs are stored as
 * BuildingMilitaryAttackRequirement and BuildingMilitaryRepairRequirement objects, each of which
 * writes an item type and then an amount. Deserialise follows the current bundle version: bundles
 * before 239 store bare item ids, which are read into zzz_ fields, while later bundles store the
 * requirement objects. Other fields appear at their own version thresholds.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Serialization;


public class BuildingMilitaryDataInfo : EntityDataComponentInfo
{
    public int ownershipPower;
    public int ownershipRange;
    public int hitPoints;
    public int attackRange;
    /// <summary>
    /// FormerlySerializedAs lets Unity serialisation load values saved under the old name
    /// armourDamageReduction. This field is not part of the binary format here, since neither
    /// Serialise nor Deserialise touches it.
    /// </summary>
    [FormerlySerializedAs("armourDamageReduction")] public float armourDamageReductionMultiplier;
    public int hitPointsPerRepair;
    public float repairTime;
    public bool canBeAttacked = true;
    public bool canAttack = true;
    /// <summary>
    /// Read only from bundles before version 239 and never written; newer data uses
    /// attackItemRequirement instead.
    /// </summary>
    [JsonIgnore] public ItemID zzz_attackItemTypeId = ItemID._NONE;
    public BuildingMilitaryAttackRequirement attackItemRequirement;
    public List<Requirement> attackRequirements = new List<Requirement>();
    public float preparingFireTime;
    public float fireTime;
    public float fireInterval;
    public int fireAmount;
    public float reloadTime;
    /// <summary>
    /// The defaults of 300 and 5 stay in place when a bundle older than version 432 or 433,
    /// respectively, is read.
    /// </summary>
    public float burnTime = 300;
    public float burnRestartTime = 5;
    public bool canRepair = true;
    public List<BuildingMilitaryRepairRequirement> repairItemRequirements = new List<BuildingMilitaryRepairRequirement>();
    /// <summary>
    /// Like zzz_attackItemTypeId, this is filled only from bundles before version 239 and is never
    /// written.
    /// </summary>
    [JsonIgnore] public List<ItemID> zzz_repairItemTypeIds = new List<ItemID>();
    public List<BuildingMilitaryFireLocationOffset> fireLocations = new List<BuildingMilitaryFireLocationOffset>();
    public List<BuildingMilitaryFireLocationOffset> targetLocations = new List<BuildingMilitaryFireLocationOffset>();


    public BuildingMilitaryDataInfo()
    {
        typeId = EntityDataComponent.TypeID.Building_Military;
    }


    public override int Serialise(byte[] buffer, int offset)
    {
        // The buffer order differs from the declaration order: canBeAttacked and canAttack follow
        // hitPoints, and the fire and target locations come before the repair fields. Deserialise
        // reads this same sequence.
        offset = DataEncoder.Encode(ownershipPower, buffer, offset);
        offset = DataEncoder.Encode(ownershipRange, buffer, offset);
        offset = DataEncoder.Encode(hitPoints, buffer, offset);
        offset = DataEncoder.Encode(canBeAttacked, buffer, offset);
        offset = DataEncoder.Encode(canAttack, buffer, offset);
        offset = DataEncoder.Encode(attackRange, buffer, offset);
        offset = DataEncoder.EncodeObj(attackItemRequirement, buffer, offset);
        offset = DataEncoder.EncodeList(attackRequirements, buffer, offset);
        offset = DataEncoder.Encode(preparingFireTime, buffer, offset);
        offset = DataEncoder.Encode(fireTime, buffer, offset);
        offset = DataEncoder.Encode(fireInterval, buffer, offset);
        offset = DataEncoder.Encode(fireAmount, buffer, offset);
        offset = DataEncoder.Encode(reloadTime, buffer, offset);
        offset = DataEncoder.EncodeList(fireLocations, buffer, offset);
        offset = DataEncoder.EncodeList(targetLocations, buffer, offset);
        offset = DataEncoder.Encode(canRepair, buffer, offset);
        offset = DataEncoder.Encode(hitPointsPerRepair, buffer, offset);
        offset = DataEncoder.EncodeList(repairItemRequirements, buffer, offset);
        offset = DataEncoder.Encode(repairTime, buffer, offset);
        offset = DataEncoder.Encode(burnTime, buffer, offset);
        offset = DataEncoder.Encode(burnRestartTime, buffer, offset);

        return base.Serialise(buffer, offset);
    }


    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ownershipPower, buffer, offset);
        offset = DataEncoder.Decode(out ownershipRange, buffer, offset);
        offset = DataEncoder.Decode(out hitPoints, buffer, offset);

        // Bundles before version 270 lack this flag, so canBeAttacked keeps its current value,
        // which is true by default.
        if (Game.instance.currentBundleVersion >= 270)
        {
            offset = DataEncoder.Decode(out canBeAttacked, buffer, offset);
        }

        offset = DataEncoder.Decode(out canAttack, buffer, offset);
        offset = DataEncoder.Decode(out attackRange, buffer, offset);

        // The two checks at 239 split the old and new formats: below it a single item id is read,
        // and from it on a requirement object is read, never both.
        if (Game.instance.currentBundleVersion < 239)
        {
            offset = DataEncoder.Decode(out zzz_attackItemTypeId, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 239)
        {
            offset = DataEncoder.DecodeObj(out attackItemRequirement, buffer, offset);
        }

        // Example: at version 250 the requirement object and attackRequirements are read, but
        // preparingFireTime, which needs version 298, is not.
        if (Game.instance.currentBundleVersion >= 248)
        {
            offset = DataEncoder.DecodeList(out attackRequirements, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 298)
        {
            offset = DataEncoder.Decode(out preparingFireTime, buffer, offset);
        }

        offset = DataEncoder.Decode(out fireTime, buffer, offset);
        offset = DataEncoder.Decode(out fireInterval, buffer, offset);
        offset = DataEncoder.Decode(out fireAmount, buffer, offset);
        offset = DataEncoder.Decode(out reloadTime, buffer, offset);
        offset = DataEncoder.DecodeList(out fireLocations, buffer, offset);
        offset = DataEncoder.DecodeList(out targetLocations, buffer, offset);

        // canRepair sits between targetLocations and hitPointsPerRepair in the buffer, so it must
        // be read here and not later.
        if (Game.instance.currentBundleVersion >= 239)
        {
            offset = DataEncoder.Decode(out canRepair, buffer, offset);
        }

        offset = DataEncoder.Decode(out hitPointsPerRepair, buffer, offset);

        if (Game.instance.currentBundleVersion < 239)
        {
            offset = DataEncoder.Decode(out zzz_repairItemTypeIds, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 239)
        {
            offset = DataEncoder.DecodeList(out repairItemRequirements, buffer, offset);
        }

        // repairTime follows the repair items in every version, so its position moves with the
        // format of the item field before it.
        offset = DataEncoder.Decode(out repairTime, buffer, offset);

        if (Game.instance.currentBundleVersion >= 432)
        {
            offset = DataEncoder.Decode(out burnTime, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 433)
        {
            offset = DataEncoder.Decode(out burnRestartTime, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}


/// <summary>
/// An item type and amount needed for attacking. Serialise writes the type and then the amount and
/// returns the offset past both, and Deserialise reads them back in that order.
/// </summary>
public class BuildingMilitaryAttackRequirement : ISerialisable
{
    public ItemID itemTypeId = ItemID._NONE;
    public int amount;


    /// <summary>
    /// Returns a new instance with the same item type and amount.
    /// </summary>
    public BuildingMilitaryAttackRequirement Clone()
    {
        return new BuildingMilitaryAttackRequirement
        {
            itemTypeId = itemTypeId,
            amount = amount
        };
    }


    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);

        return offset;
    }


    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);

        return offset;
    }
}


/// <summary>
/// Uses the same layout as the attack requirement but holds repair items: the item type first, then
/// the amount.
/// </summary>
public class BuildingMilitaryRepairRequirement : ISerialisable
{
    public ItemID itemTypeId = ItemID._NONE;
    public int amount;


    public BuildingMilitaryAttackRequirement Clone()
    {
        return new BuildingMilitaryAttackRequirement
        {
            itemTypeId = itemTypeId,
            amount = amount
        };
    }


    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);

        return offset;
    }


    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);

        return offset;
    }
}
