/*
 * Turns a building's pen tiles into one animal field and keeps exactly the tiles it shapes linked
 * to neighbouring animal fields. On creation it checks whether any of its tiles sits at the
 * building's entry spot, refreshes neighbour shapes, and spawns the animal unless the building is
 * still under construction. If the building is still being built, OnConstructionComplete spawns
 * the animal later. On destroy it refreshes adjacent animal fields and destroys its animal. The
 * animal is saved as a uid and only resolved back to an entity in OnPostDeserialise.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalField : Structure
{
    protected Animal animal;
    public bool isEntryField;
    public FloorIntVector2 entryFieldCoord;
    /// <summary>
    /// Animal uid read by Deserialise, held until OnPostDeserialise can look the entity up; -1
    /// means the field had no animal.
    /// </summary>
    int ppAnimalUId = -1;

    public override void OnCreation(Player owner, Building parentBuilding, FloorTileLayer mainBaseLayer, FloorIntVector2 rotation)
    {
        base.OnCreation(owner, parentBuilding, mainBaseLayer, rotation);

        // A tile is the entry field when its offset from the parent building's main layer equals
        // the first structure allowance's base coord rotated by the building's rotation; a match
        // also registers this field as the building's entry structure.
        for (int i = 0; i < occupierData.additionalBaseLayers.Count; i++)
        {
            FloorTileLayer layer = occupierData.additionalBaseLayers[i];
            FloorIntVector2 offset = layer.coord - parentBuilding.occupierData.mainBaseLayer.coord;
            FloorIntVector2 checkCoord = FloorIntVector2.Rotate(parentBuilding.structuresData.GetInfo().structureAllowances[0].baseCoord, parentBuilding.occupierData.rotation);

            if (offset == checkCoord)
            {
                SetIsEntryField(true, layer.coord);
                parentBuilding.structuresData.SetEntryStructure(this);
            }
        }

        RefreshNeighbours(false);

        // Animals only spawn for finished buildings; otherwise OnConstructionComplete creates the
        // animal.
        if (parentBuilding.IsUnderConstruction() == false)
            CreateAnimal();
    }

    public override void OnPostDeserialise()
    {
        if (ppAnimalUId > -1)
            animal = Game.instance.GetEntityByUId<Animal>(ppAnimalUId);

        base.OnPostDeserialise();
        RefreshNeighbours(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Fields on tiles next to each of this field's tiles recompute their shapes after the base
        // destroy has run.
        for (int i = 0; i < occupierData.additionalBaseLayers.Count; i++)
        {
            List<FloorTileLayer> neighbours = occupierData.additionalBaseLayers[i].GetNeighbours();
            for (int j = 0; j < neighbours.Count; j++)
            {
                AnimalField animalField;
                if (neighbours[j].HasOccupier<AnimalField>(out animalField))
                {
                    animalField.RefreshNeighbours(false);
                }
            }
        }

        if (animal != null)
            Game.instance.DestroyAnimal(animal);
    }

    public override void OnConstructionComplete()
    {
        base.OnConstructionComplete();
        CreateAnimal();
    }

    public void SetIsEntryField(bool isEntryField, FloorIntVector2 entryFieldOffset)
    {
        this.isEntryField = isEntryField;
        this.entryFieldCoord = entryFieldOffset;
    }

    public override bool CanRemove(out ValidityResultType resultType)
    {
        resultType = ValidityResultType.None;
        // The entry field can never be removed, and it reports None rather than a specific reason.
        if (isEntryField == true)
            return false;

        return base.CanRemove(out resultType);
    }

    protected virtual void CreateAnimal()
    {
        if (GetInfo<AnimalFieldInfo>().animalTypeId != AnimalID._NONE)
        {
            FloorTileLayer layer = null;

            // The animal starts on a randomly chosen extra tile, using the owner's GetRandomRange
            // with this field's uid; the main layer is used only when there are no extra tiles.
            if (occupierData.additionalBaseLayers.Count > 0)
                layer = occupierData.additionalBaseLayers[ownerData.owner.GetRandomRange(0, occupierData.additionalBaseLayers.Count, uid)];
            else
                layer = occupierData.mainBaseLayer;

            if (layer != null)
                animal = Game.instance.CreateAnimal(GetInfo<AnimalFieldInfo>().animalTypeId, layer, parentBuilding, this);
        }
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The animal is stored as its uid, or -1 when absent; these fields are written before the
        // base ones, so Deserialise must read them in this same order.
        offset = DataEncoder.Encode(animal != null ? animal.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(isEntryField, buffer, offset);
        offset = DataEncoder.EncodeObj(entryFieldCoord, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppAnimalUId, buffer, offset);
        offset = DataEncoder.Decode(out isEntryField, buffer, offset);
        offset = DataEncoder.DecodeObj(out entryFieldCoord, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
