/*
 * Holds the state shared by placed vegetation and terrain features: placement offsets, colour,
 * scale, growth state and category. OnCreation claims land layers from the info's base offsets and
 * sets their passability and height occupation, and OnPostDeserialise rebuilds the same derived
 * state after a load. Plant starts a timed growth whose completion arrives through ProcessAction
 * as action 200, which sets the state to GROWN and raises events. Serialise writes these fields
 * before the base class, and Deserialise reads them back in that order, skipping fields that older
 * bundle versions lack.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class Flora : Entity
{
    public Flora.State state;

    public Flora.Category category;

    public bool zzz_isCustom;

    public Vector3 subPosition;

    public Color colour;

    /// <summary>
    /// After a load, a scale approximately zero makes OnPostDeserialise generate a seeded colour
    /// and clear zzz_isCustom.
    /// </summary>
    public float scale = 0f;

    public float subRotation = 0f;

    /// <summary>
    /// The game tick at which growth counts as begun. Plant sets it earlier than the current tick
    /// by the initial growth share, and GetGrowthProgress measures from it.
    /// </summary>
    private int startedGrowthTimestamp = 0;

    public FloraID typeId;

    public override byte byteTypeId
    {
        get
        {
            return (byte)this.typeId;
        }
        set
        {
            this.typeId = (FloraID)value;
        }
    }

    public FloraInfo GetInfo()
    {
        return base.GetInfo<FloraInfo>();
    }

    /// <summary>
    /// Each base offset is rotated and added to the main layer's coord to find a land layer.
    /// Occupying offsets join the occupied list, and impassable offsets mark their layer
    /// impassable.
    /// </summary>
    public virtual void OnCreation(FloorTileLayer mainBaseLayer, FloorIntVector2 rotation, Vector3 subPosition = default(Vector3), float subRotation = 0f, float presetScale = 1f, Color presetColor1 = default(Color), float presetColour2Factor = 1f, Color presetColor2 = default(Color))
    {
        this.subPosition = subPosition;
        this.subRotation = subRotation;
        this.colour = presetColor1;
        this.scale = presetScale;
        List<FloorTileLayer> list = new List<FloorTileLayer>();
        FloraInfo info = base.GetInfo<FloraInfo>();
        this.category = info.category;
        int i = 0;
        int count = info.baseOffsets.Count;
        while (i < count)
        {
            BuildingBaseOffset buildingBaseOffset = info.baseOffsets[i];
            FloorIntVector2 b = FloorIntVector2.Rotate(buildingBaseOffset.coord, rotation);
            FloorTileLayer landLayer = Game.instance.floorData.GetLandLayer(mainBaseLayer.coord + b);
            if (buildingBaseOffset.isOccupy)
            {
                list.Add(landLayer);
            }
            // Only impassable offsets touch the layer, so a passable offset leaves whatever
            // passability the layer already had.
            if (!buildingBaseOffset.isPassable)
            {
                landLayer.SetIsPassable(buildingBaseOffset.isPassable);
            }
            i++;
        }
        // SetOccupiedHeight reads the layers in occupierData, so it runs after the occupier is
        // registered.
        this.SetOccupier(this.GetInfo().occupierType, mainBaseLayer, mainBaseLayer.coord, rotation, list, null);
        this.SetOccupiedHeight();
        base.OnCreation();
    }

    /// <summary>
    /// SetState is re-run with the loaded state, so a GROWING entity marks its animation dirty
    /// again. Because the state passed equals the current one, a GROWN entity raises no FloraGrown
    /// event here. A category of None is filled in from info.
    /// </summary>
    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        this.SetState(this.state);
        if (this.category == Flora.Category.None)
        {
            this.category = this.GetInfo().category;
        }
        // Rocks mark all additional base layers impassable again. Other categories drop any
        // vertical sub-offset, so their height occupation ignores z.
        if (this.GetInfo().category == Flora.Category.Rock)
        {
            foreach (FloorTileLayer floorTileLayer in this.occupierData.additionalBaseLayers)
            {
                floorTileLayer.SetIsPassable(false);
            }
        }
        else
        {
            this.subPosition.z = 0f;
        }
        this.SetOccupiedHeight();
        if (Mathf.Approximately(this.scale, 0f))
        {
            this.GenerateRandomProperties(false);
            this.zzz_isCustom = false;
        }
    }

    /// <summary>
    /// Height is the info's heightOccupation times scale plus subPosition.z, rounded up. Other
    /// layers get that height reduced by how far their average upper height sits above the main
    /// layer's, so the top stays level. Example: height 10, scale 1.2 and z 0 give 12, and a layer
    /// whose avgUpperHeight is 3 above the main layer's gets 9.
    /// </summary>
    private void SetOccupiedHeight()
    {
        int avgUpperHeight = this.occupierData.mainBaseLayer.avgUpperHeight;
        int heightOccupation = Mathf.CeilToInt((float)this.GetInfo().heightOccupation * this.scale + this.subPosition.z);
        this.occupierData.mainBaseLayer.SetHeightOccupation(heightOccupation);
        using (List<FloorTileLayer>.Enumerator enumerator = this.occupierData.additionalBaseLayers.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                FloorTileLayer floorTileLayer = enumerator.Current;
                // The main layer is skipped because it already received the unadjusted height.
                if (floorTileLayer != this.occupierData.mainBaseLayer)
                {
                    floorTileLayer.SetHeightOccupation(heightOccupation - (floorTileLayer.avgUpperHeight - avgUpperHeight));
                }
            }
        }
    }

    public void OnTempCreation()
    {
        // Distinct type bytes give distinct temporary uids, counting down from UID_TEMP_FLORA.
        this.uid = UID_TEMP_FLORA - (int)this.byteTypeId;
        this.state = Flora.State.TEMPORARY;
    }

    /// <summary>
    /// Only a transition into GROWN clears the dirty flags and raises FloraGrown; setting GROWN
    /// again does nothing. GROWING marks the animation dirty on every call, and TEMPORARY changes
    /// only the field.
    /// </summary>
    private void SetState(Flora.State newState)
    {
        Flora.State newState2 = this.state;
        this.state = newState;
        Flora.State state = this.state;
        if (state != Flora.State.GROWN)
        {
            if (state == Flora.State.GROWING)
            {
                this.SetDirty(EntityDirtyType.ANIMATION);
            }
        }
        else if (this.state != newState2)
        {
            this.ClearDirty();
            this.AddEvent(EntityEvent.Type.FloraGrown, 0, null);
        }
    }

    public void GenerateRandomProperties(bool isPlant)
    {
        this.GetInfo();
        // The colour depends only on the type, the game seed and the uid.
        this.colour = Flora.GenerateRandomColour(this.typeId, Game.instance.settings.seed + (int)this.uid);
    }

    public static Color32 GenerateRandomColour(FloraID floraTypeId, int seed)
    {
        switch (floraTypeId)
        {
            case FloraID.FIR_TREE:
                return ResourceSingleton<GameColours>.Instance.GetRandomFirTree(seed);
            case FloraID.CYPRESS_TREE:
                return ResourceSingleton<GameColours>.Instance.GetRandomCypressTree(seed);
            case FloraID.CACTUS_TREE:
                return ResourceSingleton<GameColours>.Instance.GetRandomCactusTree(seed);
            case FloraID.PALM_TREE:
                return ResourceSingleton<GameColours>.Instance.GetRandomGumTree(seed);
            // Types without a palette get white.
            default:
                return Color.white;
        }
    }

    public override bool ProcessAction(int action)
    {
        bool result = base.ProcessAction(action);
        // Action 200 completes growth and reports the action as handled whatever the base
        // returned. Other actions return the base result.
        if (action != 200)
        {
            return result;
        }
        this.CompleteGrowth();
        return true;
    }

    /// <summary>
    /// With a positive growth time the flora becomes GROWING. The owner's growth multiplier removes
    /// that fraction of the time, snow scales it by a factor, and the start tick is moved back by
    /// initGrowth of the time. Example: 100 s with multiplier 0.2 and no snow gives 80 s, and
    /// initGrowth 0.25 at 30 ticks per second puts the start 600 ticks before now. A growth time of
    /// zero or less makes it GROWN at once.
    /// </summary>
    public virtual void Plant(Unit unit)
    {
        float growthTime = base.GetInfo<FloraInfo>().growthTime;
        this.GenerateRandomProperties(true);
        if (growthTime > 0f)
        {
            this.SetState(Flora.State.GROWING);
            if (unit != null)
            {
                growthTime -= growthTime * unit.ownerData.owner.GetFloraGrowthMultiplier();
            }
            if (this.occupierData.mainBaseLayer.fullTerrainCategory == TerrainCategory.Snow)
            {
                growthTime *= Game.instance.codex.terrainInfo.snowTreeGrowthTimeFactor;
            }
            this.startedGrowthTimestamp = Game.instance.gameTick - Mathf.RoundToInt(growthTime * base.GetInfo<FloraInfo>().initGrowth * CoreManager.ticksPerSecond);
            // Timestamp data is created on first use; an existing one is reused.
            if (this.timestampData == null)
            {
                this.CreateTimestampData();
            }
            this.timestampData.MarkNextTimestamp(TimestampAction.FLORA_COMPLETE_GROWTH, growthTime, null);
            return;
        }
        this.SetState(Flora.State.GROWN);
    }

    private void CompleteGrowth()
    {
        this.SetState(Flora.State.GROWN);
        if (this.occupierData.mainBaseLayer.parentTile.owner != null)
        {
            // The cast yields null for flora that are not a Tree.
            this.occupierData.mainBaseLayer.parentTile.owner.OnTreeGrown(this as Tree);
        }
    }

    /// <summary>
    /// Progress is the elapsed ticks over the span from the start tick to the tick scheduled for
    /// action 200, and -1 when there is no such entry. Example: start 1000, due 1800 and now 1400
    /// give 0.5.
    /// </summary>
    public virtual float GetGrowthProgress()
    {
        if (this.state == Flora.State.GROWN || this.state == Flora.State.TEMPORARY)
        {
            return 1f;
        }
        int num;
        if (this.timestampData.actionTimestampDict.TryGetValue(200, out num))
        {
            return (float)(Game.instance.gameTick - this.startedGrowthTimestamp) / (float)(num - this.startedGrowthTimestamp);
        }
        return -1f;
    }

    public Vector3 GetWorldPosition()
    {
        // World x and z come from the main layer's grid coord plus subPosition x and y; the world
        // height is left at zero.
        return new Vector3((float)this.occupierData.mainBaseLayer.coord.x + this.subPosition.x, 0f, (float)this.occupierData.mainBaseLayer.coord.y + this.subPosition.y);
    }

    public virtual string GetDescription()
    {
        return Lexicon.GetDescription(this.typeId);
    }

    /// <summary>
    /// GROWING shows the progress as a percentage truncated to an int, and TEMPORARY yields an
    /// empty string.
    /// </summary>
    public override string GetStatus()
    {
        Flora.State state = this.state;
        if (state != Flora.State.GROWN)
        {
            if (state == Flora.State.GROWING)
            {
                return ReusableData.FormatString<int>(LocalizationManager.GetTranslation("FloraGrowthProgress", true, 0, true, false, null, null), (int)(this.GetGrowthProgress() * 100f));
            }
        }
        else
        {
            return LocalizationManager.GetTranslation("FloraFullyGrown", true, 0, true, false, null, null);
        }
        return "";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // This order must match Deserialise for current bundles: state, sub-position, colour,
        // rotation, scale, growth start and category, then the base fields.
        offset = DataEncoder.Encode((byte)this.state, buffer, offset);
        offset = DataEncoder.Encode(this.subPosition, buffer, offset);
        offset = DataEncoder.Encode(this.colour, buffer, offset);
        offset = DataEncoder.Encode(this.subRotation, buffer, offset);
        offset = DataEncoder.Encode(this.scale, buffer, offset);
        offset = DataEncoder.Encode(this.startedGrowthTimestamp, buffer, offset);
        offset = DataEncoder.Encode(this.category, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        byte b = 0;
        offset = DataEncoder.Decode(out b, buffer, offset);
        this.state = (Flora.State)b;
        // Bundles before 126 carry a zzz_isCustom flag and hold the property block only when the
        // flag is set. From 126 on, the block is always present.
        if (Game.instance.currentBundleVersion < 126)
        {
            offset = DataEncoder.Decode(out this.zzz_isCustom, buffer, offset);
        }
        if (this.zzz_isCustom || Game.instance.currentBundleVersion >= 126)
        {
            offset = DataEncoder.Decode(out this.subPosition, buffer, offset);
            offset = DataEncoder.Decode(out this.colour, buffer, offset);
            offset = DataEncoder.Decode(out this.subRotation, buffer, offset);
            offset = DataEncoder.Decode(out this.scale, buffer, offset);
            offset = DataEncoder.Decode(out this.startedGrowthTimestamp, buffer, offset);
        }
        // Category is read from bundle 1061 on unless isWeird1164CustomScenarioBug is set.
        // Otherwise it stays None, and OnPostDeserialise fills it in from info.
        if (Game.instance.currentBundleVersion >= 1061 && !SaveGameManager.isWeird1164CustomScenarioBug)
        {
            offset = DataEncoder.Decode(out this.category, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }

    public enum Category
    {
        None,
        Tree,
        Rock,
        Decoration,
        MountainMine,
        Snowman,
        Special
    }

    public enum ColourPaletteCategory
    {
        None,
        Flora,
        Rock
    }

    public enum State
    {
        GROWN,
        GROWING,
        TEMPORARY
    }
}
