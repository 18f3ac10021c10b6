/*
 * Provides the common base for a building's outdoor parts, such as fields, pens and piers.
 * OnCreation occupies the tiles given by the info's base offsets, rotated about the main layer,
 * and attaches the structure to its parent building. Destruction moves from ACTIVE or
 * UNDER_CONSTRUCTION to UNDER_DESTRUCTION_1 on a random timer; when ProcessAction receives the
 * completion timestamp, the structure becomes rubble in DESTRUCTION_COMPLETE. RefreshNeighbours
 * gives each tile a shape (start, straight, turn, T, cross or blank) and a rotation, based on
 * adjacent tiles of the same type under the same parent. Parent links are saved as uids and
 * resolved after loading.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public class Structure : Entity
{
    public Structure.State state;
    public Building parentBuilding { get; private set; }
    /// <summary>
    /// Recorded when destruction starts and saved; it is true if this structure or its parent was
    /// still under construction.
    /// </summary>
    public bool wasUnderConstructionWhenDestroyed;
    public EntityTemporaryOccupierData tempOccupierData;
    /// <summary>
    /// Set by SetPreparedDestruction, it blocks removal with CantDestroy_CommandPrepared while
    /// true.
    /// </summary>
    bool isPreparedDestruction;

    /// <summary>
    /// Parent uid read by Deserialise and resolved in OnPostDeserialise; -1 means no parent.
    /// </summary>
    int ppParentBuildingUId = -1;
    public StructureID typeId;
    int startedDestructionTick = -1;

    public enum Category
    {
        Fixed_Field = 0,
        Custom_Field = 1,
        Misc = 2,
        None = 255
    }

    public enum State
    {
        ACTIVE = 0,
        UNDER_CONSTRUCTION = 1,
        UNDER_DESTRUCTION_1 = 2,
        DESTROYED = 3,
        DESTRUCTION_COMPLETE = 4
    }

    /// <summary>
    /// The save format keeps the structure type as a single byte.
    /// </summary>
    public override byte byteTypeId
    {
        get { return (byte)typeId; }
        set { typeId = (StructureID)value; }
    }

    public virtual void OnCreation(Player owner, Building parentBuilding, FloorTileLayer mainBaseLayer, FloorIntVector2 rotation)
    {
        SetOwner(owner);
        SetParentBuilding(parentBuilding);

        List<FloorTileLayer> layersToOccupy = new List<FloorTileLayer>();

        StructureInfo info = this.GetInfo<StructureInfo>();
        // Each base offset is rotated, added to the main layer's coord and looked up as a land
        // layer. Only offsets flagged isOccupy are claimed, and a MARSH offset adds a marsh layer
        // one below the layer's top height.
        for (int i = 0, endI = info.baseOffsets.Count; i < endI; i++)
        {
            BuildingBaseOffset offset = info.baseOffsets[i];
            FloorIntVector2 newCoord = FloorIntVector2.Rotate(offset.coord, rotation);
            FloorTileLayer layer = Game.instance.floorData.GetLandLayer(mainBaseLayer.coord + newCoord);

            if (offset.isOccupy == true)
                layersToOccupy.Add(layer);

            if (offset.layerTypeToCreate != FloorTileLayer.Type._NONE)
            {
                switch (offset.layerTypeToCreate)
                {
                    case FloorTileLayer.Type.MARSH:
                        layer.parentTile.AddNonSeaLayer(FloorTileLayer.Type.MARSH, layer.topHeight - 1, layer);
                        break;
                }
            }
        }

        // The occupier is set before the parent building receives the structure, and the base
        // creation runs last.
        SetOccupier(info.occupierType, mainBaseLayer, mainBaseLayer.coord, rotation, layersToOccupy);

        if (parentBuilding != null)
            parentBuilding.AddStructure(this);

        base.OnCreation();
    }

    public override void OnPostDeserialise()
    {
        if (ppParentBuildingUId > -1)
            parentBuilding = Game.instance.GetEntityByUId<Building>(ppParentBuildingUId);

        base.OnPostDeserialise();
    }

    protected override void OnDestroy()
    {
        if (parentBuilding != null)
            parentBuilding.OnStructureDestroyed(this);

        base.OnDestroy();
    }

    public override void SetPreparedDestroy()
    {
        List<FloorIntVector2> removedLayerCoords = new List<FloorIntVector2>();

        // The coords of the extra base layers are collected from last to first for the removed
        // event, before the occupier data is prepared for destruction.
        int i = occupierData != null ? occupierData.additionalBaseLayers.Count : 0;
        while (i-- > 0)
        {
            removedLayerCoords.Add(occupierData.additionalBaseLayers[i].coord);
        }

        AddBuildingRemovedEvent(removedLayerCoords);

        if (occupierData != null)
            occupierData.SetPreparedDestroy();

        base.SetPreparedDestroy();
    }

    public void OnLose()
    {
        // The parent is told before the owner is removed.
        if (parentBuilding != null)
            parentBuilding.OnStructureLost(this);

        ownerData.RemoveOwner();
    }

    public virtual void OnConstructionComplete()
    {
        AddEvent(EntityEvent.Type.BuildingConstructionCompleted);
    }

    public virtual void OnTempCreation(int presetUId = 0)
    {
        // Temporary preview structures get uids counted down from the top of the int range. A
        // preset of 5 gives int.MaxValue - 5; otherwise UID_TEMP_BUILDING minus the type byte is
        // used, so each type gets a distinct uid.
        if (presetUId != 0)
            uid = int.MaxValue - presetUId;
        else
            uid = UID_TEMP_BUILDING - (int)byteTypeId;
        CreateDataComponent(new EntityTemporaryOccupierData());
        SetOwner(Player.me);
    }

    void SetState(Structure.State newState)
    {
        // Setting the same state again changes nothing.
        if (state == newState)
            return;

        state = newState;
    }

    public virtual bool ShouldDestroyOnLose()
    {
        return true;
    }

    public void SetPreparedDestruction()
    {
        isPreparedDestruction = true;
    }

    public void UnsetPreparedDestruction()
    {
        isPreparedDestruction = false;
    }

    public override bool CanRemove(out ValidityResultType resultType)
    {
        resultType = ValidityResultType.None;

        // Removal needs base approval, no pending destroy command, and a structure that is not
        // already under destruction. resultType only carries meaning when false is returned.
        if (base.CanRemove(out resultType) == true)
        {
            if (isPreparedDestruction == true)
            {
                resultType = ValidityResultType.CantDestroy_CommandPrepared;
                return false;
            }

            resultType = ValidityResultType.CantDestroy_Burning;
            return state != State.UNDER_DESTRUCTION_1;
        }
        return false;
    }

    public void OnDestructionStart()
    {
        // Destruction starts only once; later calls are ignored.
        if (state == State.UNDER_DESTRUCTION_1 || state == State.DESTRUCTION_COMPLETE)
            return;

        // The under-construction check must run before the state changes, because the parent link
        // is cleared just below.
        wasUnderConstructionWhenDestroyed = state == State.UNDER_CONSTRUCTION || (parentBuilding != null && parentBuilding.state == Building.State.UNDER_CONSTRUCTION);

        SetState(State.UNDER_DESTRUCTION_1);

        // The destruction time is a random value between the global minimum and maximum, taken
        // from the owner's GetRandomRange with this uid.
        float destructionTime = ownerData.owner.GetRandomRange(Game.instance.codex.globalInfo.minBuildingDestructionTime, Game.instance.codex.globalInfo.maxBuildingDestructionTime, uid);

        UnsetParentBuilding();
        CreateTimestampData();
        // Pending timestamps are cleared so that only the destruction completion can fire on this
        // structure from now on.
        timestampData.ClearNextTimestamps();
        timestampData.MarkNextTimestamp(TimestampAction.STRUCTURE_COMPLETE_DESTRUCTION_1, destructionTime);
        startedDestructionTick = Game.instance.gameTick;

        AddEvent(EntityEvent.Type.StructureStartDestruction);
    }

    void CompleteDestruction1()
    {
        // The structure's name becomes the localized "Rubble" text when destruction finishes.
        SetName(I2.Loc.LocalizationManager.GetTranslation("Rubble"), false);
        SetState(State.DESTRUCTION_COMPLETE);

        AddEvent(EntityEvent.Type.StructureDestructionComplete);
    }

    public virtual void SetParentBuilding(Building building)
    {
        parentBuilding = building;
    }

    public virtual void UnsetParentBuilding()
    {
        parentBuilding = null;
    }

    /// <summary>
    /// Works out the shape of every extra base layer, first in occupier data and then in temporary
    /// occupier data, using one pooled list that is cleared for each layer. With
    /// isRefreshNeighbours set, each matched neighbour refreshes itself once with false, so the
    /// refresh does not bounce back and forth forever. With shouldMatchFieldId set, only tiles of
    /// this same structure count as neighbours.
    /// </summary>
    public void RefreshNeighbours(bool shouldMatchFieldId, bool isRefreshNeighbours = true)
    {
        List<FloorIntVector2> fieldNeighbourCoords = ReusableData.GetFloorIntVector2List();

        if (occupierData != null)
        {
            for (int i = occupierData.additionalBaseLayers.Count, j = 0; j < i; j++)
            {
                fieldNeighbourCoords.Clear();
                FloorTileLayer layer = occupierData.additionalBaseLayers[j];

                ParseLayerForNeighbours(layer, ref fieldNeighbourCoords, shouldMatchFieldId, isRefreshNeighbours);
            }
        }

        if (tempOccupierData != null)
        {
            for (int i = tempOccupierData.additionalBaseLayers.Count, j = 0; j < i; j++)
            {
                fieldNeighbourCoords.Clear();
                FloorTileLayer layer = tempOccupierData.additionalBaseLayers[j];

                ParseLayerForNeighbours(layer, ref fieldNeighbourCoords, shouldMatchFieldId, isRefreshNeighbours);
            }
        }

        ReusableData.Release(fieldNeighbourCoords);
        AddEvent(EntityEvent.Type.StructureRefresh);
    }

    void ParseLayerForNeighbours(FloorTileLayer layer, ref List<FloorIntVector2> fieldNeighbourCoords, bool shouldMatchFieldId, bool isRefreshNeighbours)
    {
        List<FloorTileLayer> neighbours = layer.GetNeighbours();

        // Neighbour offsets are collected in GetDirection order. A placed occupier takes
        // precedence over a prepared one, and either must share this type and parent building.
        for (int ii = 0; ii < 4; ii++)
        {
            FloorIntVector2 checkDir = FloorIntVector2.GetDirection(ii);

            for (int i = neighbours.Count; i-- > 0;)
            {
                FloorTileLayer neigh = neighbours[i];
                FloorIntVector2 neighDir = neigh.coord - layer.coord;

                if (neighDir == checkDir)
                {
                    // Occupier..
                    if (neigh.occupier != null && neigh.occupier.Is(typeId))
                    {
                        Structure neighStructure = neigh.occupier as Structure;
                        if (neighStructure.parentBuilding == parentBuilding &&
                            (shouldMatchFieldId == false || neighStructure == this))
                        {
                            fieldNeighbourCoords.Add(neighDir);

                            if (isRefreshNeighbours)
                                neighStructure.RefreshNeighbours(shouldMatchFieldId, false);
                        }
                    }
                    // PreparedOccupier..
                    else if (neigh.preparedOccupier != null && neigh.preparedOccupier.Is(typeId))
                    {
                        Structure neighStructure = neigh.preparedOccupier as Structure;
                        if (neighStructure.parentBuilding == parentBuilding &&
                            (shouldMatchFieldId == false || neighStructure == this))
                        {
                            fieldNeighbourCoords.Add(neighDir);

                            if (isRefreshNeighbours)
                                neighStructure.RefreshNeighbours(shouldMatchFieldId, false);
                        }
                    }
                }
            }
        }

        // With one neighbour the tile is a START that points toward it; for example, a neighbour
        // at (1,0) gives EAST.
        if (fieldNeighbourCoords.Count == 1)
        {
            FloorIntVector2 o = fieldNeighbourCoords[0];
            layer.neighbourStatus = FloorTileLayer.NeighbourStatus.START;

            if (o.x == 1 && o.y == 0)
                layer.neighbourRotation = FloorDirection.EAST;
            else if (o.x == -1 && o.y == 0)
                layer.neighbourRotation = FloorDirection.WEST;
            else if (o.x == 0 && o.y == -1)
                layer.neighbourRotation = FloorDirection.SOUTH;
            else if (o.x == 0 && o.y == 1)
                layer.neighbourRotation = FloorDirection.NORTH;
        }
        else if (fieldNeighbourCoords.Count == 2)
        {
            // The sum of two offsets tells the cases apart: opposite neighbours cancel, for
            // example (1,0)+(-1,0)=(0,0), which makes a STRAIGHT tile, while perpendicular
            // neighbours leave both components non-zero, for example (1,1), which makes a TURN
            // whose rotation is chosen from that sum.
            FloorIntVector2 r = fieldNeighbourCoords[1].Add(fieldNeighbourCoords[0]);

            if (r.y == 0 || r.x == 0)
            {
                layer.neighbourStatus = FloorTileLayer.NeighbourStatus.STRAIGHT;
                if (fieldNeighbourCoords[0].y != 0)
                    layer.neighbourRotation = FloorDirection.NORTH;
                else
                    layer.neighbourRotation = FloorDirection.WEST;
            }
            else
            {
                layer.neighbourStatus = FloorTileLayer.NeighbourStatus.TURN;
                if (r.x == 1 && r.y == 1)
                    layer.neighbourRotation = FloorDirection.WEST;
                else if (r.x == 1 && r.y == -1)
                    layer.neighbourRotation = FloorDirection.NORTH;
                else if (r.x == -1 && r.y == -1)
                    layer.neighbourRotation = FloorDirection.EAST;
                else if (r.x == -1 && r.y == 1)
                    layer.neighbourRotation = FloorDirection.SOUTH;
            }
        }
        else if (fieldNeighbourCoords.Count == 3)
        {
            List<FloorIntVector2> dirs = new List<FloorIntVector2>();
            dirs.Add(new FloorIntVector2(0, 1));
            dirs.Add(new FloorIntVector2(0, -1));
            dirs.Add(new FloorIntVector2(1, 0));
            dirs.Add(new FloorIntVector2(-1, 0));

            // With three neighbours, removing them from the four directions leaves the open side,
            // and the T tile is rotated toward that side.
            foreach (FloorIntVector2 neighbour in fieldNeighbourCoords)
            {
                dirs.RemoveAll(obj => obj == neighbour);
            }

            FloorIntVector2 e = dirs[0];

            layer.neighbourStatus = FloorTileLayer.NeighbourStatus.T;
            if (e.x == 1 && e.y == 0)
                layer.neighbourRotation = FloorDirection.EAST;
            else if (e.x == -1 && e.y == 0)
                layer.neighbourRotation = FloorDirection.WEST;
            else if (e.x == 0 && e.y == -1)
                layer.neighbourRotation = FloorDirection.SOUTH;
            else if (e.x == 0 && e.y == 1)
                layer.neighbourRotation = FloorDirection.NORTH;
        }
        else if (fieldNeighbourCoords.Count == 4)
        {
            layer.neighbourStatus = FloorTileLayer.NeighbourStatus.CROSS;
        }
        else
        {
            // Zero neighbours, or any count above four, gives BLANK.
            layer.neighbourStatus = FloorTileLayer.NeighbourStatus.BLANK;
        }

        // Each layer's floor rendering is refreshed after its shape is set.
        layer.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
    }

    protected override void AssignDataComponent(EntityDataComponent dataComp)
    {
        base.AssignDataComponent(dataComp);
        // A Temp_Occupier component is kept as a typed reference so that RefreshNeighbours can
        // walk its layers.
        if (dataComp.typeId == EntityDataComponent.TypeID.Temp_Occupier)
            tempOccupierData = (EntityTemporaryOccupierData)dataComp;
    }

    public override bool ProcessAction(int action)
    {
        base.ProcessAction(action);

        // Returning true tells subclasses that the action was consumed.
        if (action == (int)TimestampAction.STRUCTURE_COMPLETE_DESTRUCTION_1)
        {
            CompleteDestruction1();
            return true;
        }

        return false;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(parentBuilding != null ? parentBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(state, buffer, offset);
        offset = DataEncoder.Encode(startedDestructionTick, buffer, offset);
        offset = DataEncoder.Encode(wasUnderConstructionWhenDestroyed, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppParentBuildingUId, buffer, offset);

        // Older bundle versions lack these fields, so state, destruction tick and the construction
        // flag keep their defaults.
        if (Game.instance.currentBundleVersion >= 291)
            offset = DataEncoder.Decode(out state, buffer, offset);
        if (Game.instance.currentBundleVersion >= 291)
            offset = DataEncoder.Decode(out startedDestructionTick, buffer, offset);
        if (Game.instance.currentBundleVersion >= 293)
            offset = DataEncoder.Decode(out wasUnderConstructionWhenDestroyed, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
