using System;
using System.Collections.Generic;

/// <summary>
/// The structures (fields, pens, piers, ...) that belong to a building, within the allowances of
/// its BuildingStructuresDataInfo; one of them may be the entry structure the others grow from.
/// Create commands prepared but not yet processed count towards the UI's totals. Structures are
/// saved as uids and looked up again after loading.
/// </summary>
public class BuildingStructuresData : EntityDataComponent
{
    public List<Structure> structures = new List<Structure>();
    public Structure entryStructure;
    public event Action onStructuresChanged;

    readonly List<CreateStructureUserCommand> preparedCreateCommands = new List<CreateStructureUserCommand>();
    int[] ppStructureUIds = new int[0];
    int ppEntryStructureUId = -1;

    Building building { get { return entity as Building; } }

    public BuildingStructuresData()
    {
        typeId = TypeID.Building_Structures;
    }

    public BuildingStructuresDataInfo GetInfo()
    {
        return building.GetCompInfo<BuildingStructuresDataInfo>(typeId);
    }

    int GetAllowedAmount()
    {
        BuildingStructuresDataInfo info = GetInfo();
        int amount = 0;
        if (info != null)
        {
            foreach (BuildingStructureAllowanceDataInfo allowance in info.structureAllowances)
                amount += allowance.amount;
        }
        return amount;
    }

    /// <summary>
    /// Valid when the entry structure exists and the minimum number of structures is reached.
    /// </summary>
    public bool isValid
    {
        get
        {
            BuildingStructuresDataInfo info = GetInfo();
            int minAmount = info != null && info.structureAllowances.Count > 0 ? info.structureAllowances[0].minAmount : -1;
            return entryStructure != null && structures.Count >= Math.Max(1, minAmount);
        }
    }

    public void AddStructure(Structure structure)
    {
        if (structures.Contains(structure))
            return;
        structures.Add(structure);
        onStructuresChanged?.Invoke();
    }

    public void RemoveStructure(Structure structure)
    {
        if (!structures.Remove(structure))
            return;
        if (entryStructure == structure)
            entryStructure = null;
        onStructuresChanged?.Invoke();
    }

    public void SetEntryStructure(Structure structure)
    {
        entryStructure = structure;
        onStructuresChanged?.Invoke();
    }

    public bool CanPlaceStructure()
    {
        return !building.isDestroyed && !building.IsUnderDeconstruction() && GetAllowedAmount() > 0;
    }

    public bool IsAtStructureLimit()
    {
        return structures.Count >= GetAllowedAmount();
    }

    /// <summary>
    /// Structures that will exist once the prepared create commands are processed.
    /// </summary>
    public int GetPreparedStructuresCount()
    {
        return structures.Count + preparedCreateCommands.Count;
    }

    public void AddAdditionStructurePreparedCommands(CreateStructureUserCommand command)
    {
        preparedCreateCommands.Add(command);
        onStructuresChanged?.Invoke();
    }

    public void RemoveAdditionStructurePreparedCommands(CreateStructureUserCommand command)
    {
        if (preparedCreateCommands.Remove(command))
            onStructuresChanged?.Invoke();
    }

    /// <summary>
    /// Removes every structure of the building.
    /// </summary>
    public void ClearAllStructures()
    {
        foreach (Structure structure in structures.ToArray())
            Game.instance.DestroyStructure(structure);
        structures.Clear();
        entryStructure = null;
        onStructuresChanged?.Invoke();
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        structures.Clear();
        foreach (int structureUId in ppStructureUIds)
        {
            Structure structure = Game.instance.GetEntityByUId<Structure>(structureUId);
            if (structure != null)
                structures.Add(structure);
        }
        entryStructure = ppEntryStructureUId > -1 ? Game.instance.GetEntityByUId<Structure>(ppEntryStructureUId) : null;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(structures.ConvertAll(s => s.uid).ToArray(), buffer, offset);
        offset = DataEncoder.Encode(entryStructure != null ? entryStructure.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppStructureUIds, buffer, offset);
        offset = DataEncoder.Decode(out ppEntryStructureUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
