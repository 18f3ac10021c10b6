/*
 * A mountain that holds a natural resource and can be linked to a shaft mine by uid. On creation
 * it flattens the land layers whose offsets are marked FLATTEN, keeping their coords so OnDestroy
 * can reset them. It then records the coords that match building offsets as mineable. Linking,
 * unlinking and changes in placement validity raise entity events. The resource id, amount,
 * mineable coords and shaft mine uid are written before the Mountain fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MountainNaturalResourceMine : Mountain
{
    public int amount = 450;

    public List<FloorIntVector2> mineableLayerCoords = new List<FloorIntVector2>();

    /// <summary>
    /// -1 means no shaft mine; HasMountainMine treats any value above -1 as linked.
    /// </summary>
    public int shaftMineUId = -1;

    private bool isInvalidPlacement;

    /// <summary>
    /// These coords are not part of the saved data, so a loaded mine starts with an empty list.
    /// </summary>
    private List<FloorIntVector2> affectedLandLayerCoords = new List<FloorIntVector2>();

    public event System.Action onAmountChanged;

    public NaturalResourceID naturalResourceTypeId;

    public MountainNaturalResourceMineInfo GetInfo()
    {
        return base.GetInfo<MountainNaturalResourceMineInfo>();
    }

    /// <summary>
    /// Flattening runs before the base OnCreation, so the layer heights are already changed when
    /// the base places the mine.
    /// </summary>
    public override void OnCreation(FloorTileLayer mainBaseLayer, FloorIntVector2 rotation, Vector3 subPosition = default(Vector3), float presetRotation = 0f, float presetScale = 1f, Color presetColor1 = default(Color), float presetColour2Factor = 1f, Color presetColor2 = default(Color))
    {
        List<BuildingBaseOffset> baseOffsets = base.GetInfo<MountainNaturalResourceMineInfo>().baseOffsets;
        int i = baseOffsets.Count;
        while (i-- > 0)
        {
            BuildingBaseOffset buildingBaseOffset = baseOffsets[i];
            if (buildingBaseOffset.autoAdjustType == BuildingBaseOffset.AutoAdjustType.FLATTEN)
            {
                FloorTileLayer landLayer = Game.instance.floorData.GetLandLayer(mainBaseLayer.coord + FloorIntVector2.Rotate(buildingBaseOffset.coord, rotation));
                if (landLayer != null)
                {
                    // Corner indices 0 to 3 are advanced by the rotation, so the same relative
                    // corners get the same flags whichever way the mine faces. All four corners go
                    // to the layer's low height.
                    landLayer.SetCoreCornerHeight(FloorIntVector2.AdvanceCornerIndex(0, rotation.ToRotationInt()), landLayer.lowHeight, true, false);
                    landLayer.SetCoreCornerHeight(FloorIntVector2.AdvanceCornerIndex(1, rotation.ToRotationInt()), landLayer.lowHeight, true, false);
                    landLayer.SetCoreCornerHeight(FloorIntVector2.AdvanceCornerIndex(2, rotation.ToRotationInt()), landLayer.lowHeight, false, false);
                    landLayer.SetCoreCornerHeight(FloorIntVector2.AdvanceCornerIndex(3, rotation.ToRotationInt()), landLayer.lowHeight, false, false);
                    this.affectedLandLayerCoords.Add(landLayer.coord);
                }
            }
        }
        base.OnCreation(mainBaseLayer, rotation, subPosition, presetRotation, presetScale, presetColor1, presetColour2Factor, presetColor2);
        List<FloorIntVector2> matchBuildingOffsets = base.GetInfo<MountainNaturalResourceMineInfo>().matchBuildingOffsets;
        i = matchBuildingOffsets.Count;
        while (i-- > 0)
        {
            // Each match offset is rotated by the stored rotation and added to the main layer
            // coord, after the base call has placed the mine.
            this.mineableLayerCoords.Add(this.occupierData.mainBaseLayer.coord + FloorIntVector2.Rotate(matchBuildingOffsets[i], this.occupierData.rotation));
        }
        // amount is set to -999 after creation, replacing the initial 450. OnPostDeserialise does
        // the same after every load, overriding the loaded value.
        this.amount = -999;
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        this.amount = -999;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        int num = this.affectedLandLayerCoords.Count;
        Debug.Log("OnDestroy----affectedLandLayerCoords:" + this.affectedLandLayerCoords.PrintList<FloorIntVector2>());
        while (num-- > 0)
        {
            // Each flattened layer is looked up again by coord and asked to reset.
            Game.instance.floorData.GetLandLayer(this.affectedLandLayerCoords[num]).TryResetFull();
        }
    }

    public void AssignMountainMine(int mountainMineUId)
    {
        this.shaftMineUId = mountainMineUId;
        this.AddEvent(EntityEvent.Type.NaturalResourceMineBuildingChanged, 1, null);
    }

    public void UnassignMountainMine()
    {
        this.shaftMineUId = -1;
        this.AddEvent(EntityEvent.Type.NaturalResourceMineBuildingChanged, 0, null);
    }

    public bool HasMountainMine()
    {
        return this.shaftMineUId > -1;
    }

    public void SetNaturalResource(NaturalResourceID naturalResourceTypeId)
    {
        this.naturalResourceTypeId = naturalResourceTypeId;
    }

    public void ChangeAmount(int change)
    {
        // The event is raised only when a handler is subscribed.
        System.Action action = this.onAmountChanged;
        if (action != null)
        {
            action();
        }
    }

    public void SetInvalidity(bool isInvalid)
    {
        // Only a real change raises the validity event, with 1 for invalid and 0 for valid.
        if (isInvalid == this.isInvalidPlacement)
        {
            return;
        }
        this.isInvalidPlacement = isInvalid;
        this.AddEvent(EntityEvent.Type.NaturalResourceMineValidityChange, this.isInvalidPlacement ? 1 : 0, null);
    }

    public override string GetDescription()
    {
        // Fills the <natres> placeholder in the base description with the resource's name.
        return base.GetDescription().Replace("<natres>", this.naturalResourceTypeId.ToName());
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.naturalResourceTypeId, buffer, offset);
        offset = DataEncoder.Encode(this.amount, buffer, offset);
        offset = DataEncoder.EncodeList<FloorIntVector2>(this.mineableLayerCoords, buffer, offset);
        offset = DataEncoder.Encode(this.shaftMineUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.naturalResourceTypeId, buffer, offset);
        offset = DataEncoder.Decode(out this.amount, buffer, offset);
        offset = DataEncoder.DecodeList<FloorIntVector2>(out this.mineableLayerCoords, buffer, offset);
        // The shaft mine uid exists from bundle 238 on; older loads keep -1.
        if (Game.instance.currentBundleVersion >= 238)
        {
            offset = DataEncoder.Decode(out this.shaftMineUId, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
