/*
 * A tree flora with a second colour, a boost value and an optional lumberjack assignment. In
 * VERSUS mode, fir and cypress trees add a distance-weighted influence to nearby land layers when
 * planted or loaded, and remove the same amount when destroyed. A tree can be chopped only when it
 * is grown and unassigned. Its own fields are written before the Flora fields.
 */
using System;
using UnityEngine;

public class Tree : Flora
{
    public Color colour2;

    public float colour2Factor;

    private float currentBoost;

    public int assignedLumberjackUId = -1;

    public override void OnCreation(FloorTileLayer mainBaseLayer, FloorIntVector2 rotation, Vector3 subPosition = default(Vector3), float presetRotation = 0f, float presetScale = 1f, Color presetColor1 = default(Color), float presetColour2Factor = 1f, Color presetColor2 = default(Color))
    {
        this.colour2 = presetColor2;
        this.colour2Factor = presetColour2Factor;
        // colour2 ends up white and colour2Factor ends up as the main layer's snow factor,
        // whatever presets were passed. The original presets are still handed to the base.
        this.colour2 = Color.white;
        this.colour2Factor = mainBaseLayer.GetSnowFactor();
        base.OnCreation(mainBaseLayer, rotation, subPosition, presetRotation, presetScale, presetColor1, presetColour2Factor, presetColor2);
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        // Forestry influence is applied again after load, but only in VERSUS. OnDestroy removes it
        // and Plant adds it only in VERSUS as well.
        if (Game.instance.mode == Game.Mode.VERSUS)
        {
            this.OnAddForestryInfluence(true);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Game.instance.mode == Game.Mode.VERSUS)
        {
            this.OnAddForestryInfluence(false);
        }
    }

    public override void Plant(Unit unit)
    {
        base.Plant(unit);
        if (Game.instance.mode == Game.Mode.VERSUS)
        {
            this.OnAddForestryInfluence(true);
        }
    }

    public bool HasBoost()
    {
        return this.currentBoost > 0f;
    }

    /// <summary>
    /// Each call raises TreeBoostUpdated, with 1 when the boost is positive and 0 otherwise, even
    /// when the value is unchanged.
    /// </summary>
    public void SetBoost(float currentBoost)
    {
        this.currentBoost = currentBoost;
        this.AddEvent(EntityEvent.Type.TreeBoostUpdated, this.HasBoost() ? 1 : 0, null);
    }

    /// <summary>
    /// Scans a 9 by 9 square around the main layer. Each layer closer than the radius gets the
    /// maximum influence times one minus distance over radius, negated on removal so that adding
    /// and removing cancel. Example: radius 4 and maximum 1 give 0.5 to a layer at distance 2.
    /// Layers more than four steps away on either axis are never reached, whatever the radius.
    /// </summary>
    private void OnAddForestryInfluence(bool isAdd)
    {
        if (this.typeId != FloraID.FIR_TREE && this.typeId != FloraID.CYPRESS_TREE)
        {
            return;
        }
        float treeInfluenceRadius = AudioManager.instance.treeInfluenceRadius;
        float treeMaxInfluence = AudioManager.instance.treeMaxInfluence;
        int num4 = -4;
        while (num4 <= 4)
        {
            int num = -4;
            while (num <= 4)
            {
                FloorIntVector2 floorIntVector = new FloorIntVector2(this.occupierData.mainBaseLayer.coord.x + num4, this.occupierData.mainBaseLayer.coord.y + num);
                float num2 = FloorIntVector2.Distance(this.occupierData.mainBaseLayer.coord, floorIntVector);
                if (num2 < treeInfluenceRadius)
                {
                    FloorTileLayer landLayer = Game.instance.floorData.GetLandLayer(floorIntVector);
                    if (landLayer != null)
                    {
                        float num3 = treeMaxInfluence * (1f - num2 / treeInfluenceRadius);
                        landLayer.AdjustTreeInfluence((!isAdd) ? (-num3) : num3);
                    }
                }
                num++;
            }
            num4++;
        }
    }

    public void AssignLumberjack(int uid)
    {
        this.assignedLumberjackUId = uid;
    }

    public void UnassignLumberjack(bool shouldTriggerRecheck = false)
    {
        this.assignedLumberjackUId = -1;
    }

    public bool CanChopDown()
    {
        // -1 marks no lumberjack.
        return this.assignedLumberjackUId == -1 && this.state == Flora.State.GROWN;
    }

    public override string GetDescription()
    {
        return Lexicon.GetLocalizedText("Flora_Tree_Description", false).ParseGameText();
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.colour2, buffer, offset);
        offset = DataEncoder.Encode(this.colour2Factor, buffer, offset);
        offset = DataEncoder.Encode(this.assignedLumberjackUId, buffer, offset);
        offset = DataEncoder.Encode(this.currentBoost, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // colour2 and colour2Factor exist after bundle 232 and currentBoost from bundle 753 on.
        // The lumberjack uid is always read.
        if (Game.instance.currentBundleVersion > 232)
        {
            offset = DataEncoder.Decode(out this.colour2, buffer, offset);
            offset = DataEncoder.Decode(out this.colour2Factor, buffer, offset);
        }
        offset = DataEncoder.Decode(out this.assignedLumberjackUId, buffer, offset);
        if (Game.instance.currentBundleVersion >= 753)
        {
            offset = DataEncoder.Decode(out this.currentBoost, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
