/*
 * Every definition one game plays with: the global, terrain, player and market settings and the
 * entity and tech definitions taken from the registries (Buildings.buildings, Items.Get(), ...)
 * that the definition files fill at load. Init builds it from the registries; the lookups below
 * answer from dictionaries built once after Init or Deserialise. The binary form is the four
 * settings objects, then each definition list with its classes, in the order of Serialise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Init and Deserialise replace these four settings objects with new ones, while ApplyMod fills the
/// existing ones in place from the mod's files.
/// </summary>
public class Codex : ISerialisable
{
    public GlobalInfo globalInfo = new GlobalInfo();
    public TerrainInfo terrainInfo = new TerrainInfo();
    public PlayerInfo playerInfo = new PlayerInfo();
    public MarketInfo marketInfo = new MarketInfo();
    /// <summary>A mod's UI override (no binary form); null when none.</summary>
    public UIOverrideInfo uiOverrideInfo;

    /// <summary>
    /// The lookups are built from these lists, so GetEntityInfo and the typed getters only see a
    /// change to a list after BuildLookups runs again. The linear lookups further down read the
    /// lists directly.
    /// </summary>
    public List<BuildingInfo> buildings = new List<BuildingInfo>();
    public List<ResourceInfo> items = new List<ResourceInfo>();
    public List<UnitInfo> units = new List<UnitInfo>();
    public List<TechInfo> techs = new List<TechInfo>();
    public List<FloraInfo> floras = new List<FloraInfo>();
    public List<AA.BoatInfo> boats = new List<AA.BoatInfo>();
    public List<AA.AnimalInfo> animals = new List<AA.AnimalInfo>();
    public List<FlagInfo> flags = new List<FlagInfo>();
    public List<ProjectileInfo> projectiles = new List<ProjectileInfo>();
    public List<StructureInfo> structures = new List<StructureInfo>();
    public List<UtilityInfo> utilities = new List<UtilityInfo>();
    public List<WaterContentInfo> waterContents = new List<WaterContentInfo>();
    public List<NaturalResourceInfo> naturalResources = new List<NaturalResourceInfo>();
    public List<LandRouteInfo> landRoutes = new List<LandRouteInfo>();
    public List<IceInfo> ices = new List<IceInfo>();
    public List<CliffInfo> cliffs = new List<CliffInfo>();
    public List<TrainInfo> trains = new List<TrainInfo>();
    public List<TrainEngineInfo> trainEngines = new List<TrainEngineInfo>();
    public List<TrainHopperInfo> trainHoppers = new List<TrainHopperInfo>();
    public List<TunnelInfo> tunnels = new List<TunnelInfo>();
    public List<TunnelSegmentInfo> tunnelSegments = new List<TunnelSegmentInfo>();
    public List<RoadBridgeInfo> roadBridges = new List<RoadBridgeInfo>();
    public List<RoadBridgeSegmentInfo> roadBridgeSegments = new List<RoadBridgeSegmentInfo>();

    /// <summary>
    /// The buildings that research techs, in the order the techs first name them.
    /// </summary>
    [JsonIgnore]
    public List<BuildingID> researchBuildings = new List<BuildingID>();

    /// <summary>
    /// Keyed by entity kind and then by byte type id, so equal byte ids of different kinds name
    /// different definitions. Index replaces each inner dictionary whole.
    /// </summary>
    readonly Dictionary<EntityInfo.Type, Dictionary<byte, EntityInfo>> entityInfoDict = new Dictionary<EntityInfo.Type, Dictionary<byte, EntityInfo>>();
    /// <summary>
    /// Keyed by the full TechID rather than a byte.
    /// </summary>
    readonly Dictionary<TechID, TechInfo> techDict = new Dictionary<TechID, TechInfo>();
    /// <summary>
    /// Each list holds item type ids in items order. GetItemsByCategory hands out these stored
    /// lists themselves, so a caller that edits one changes the lookup until the next rebuild.
    /// </summary>
    readonly Dictionary<Item.Category, List<ItemID>> itemCategoryDict = new Dictionary<Item.Category, List<ItemID>>();

    //////

    /// <summary>
    /// Takes every registered definition. Registries that build new lists on each call give this
    /// codex its own copies; the shared ones (Buildings, Techs, Floras, Structures, Utilities,
    /// Boats) are the registered objects themselves.
    /// </summary>
    public void Init()
    {
        // Fresh settings objects drop anything an earlier mod or deserialisation put into them.
        // Only the player and market settings get an Init call after construction.
        globalInfo = new GlobalInfo();
        terrainInfo = new TerrainInfo();
        playerInfo = new PlayerInfo();
        playerInfo.Init();
        marketInfo = new MarketInfo();
        marketInfo.Init();

        buildings = new List<BuildingInfo>(Buildings.Get());
        items = Items.Get();
        units = Units.Get();
        techs = new List<TechInfo>(Techs.Get());
        floras = new List<FloraInfo>(Floras.Get());
        boats = new List<AA.BoatInfo>(Boats.Get());
        animals = AA.Animals.Get();
        flags = Flags.Get();
        projectiles = Projectiles.Get();
        structures = new List<StructureInfo>(Structures.Get());
        utilities = new List<UtilityInfo>(Utilities.Get());
        waterContents = WaterContents.Get();
        naturalResources = NaturalResources.Get();
        landRoutes = LandRoutes.Get();
        ices = Ices.Get();
        cliffs = Cliffs.Get();
        trains = Trains.Get();
        trainEngines = TrainEngines.Get();
        trainHoppers = TrainHoppers.Get();
        tunnels = Tunnels.Get();
        tunnelSegments = TunnelSegments.Get();
        roadBridges = RoadBridges.Get();
        roadBridgeSegments = RoadBridgeSegments.Get();

        // This must follow the list assignments; until it runs, the lookups still describe the
        // previous lists.
        BuildLookups();
    }

    /// <summary>
    /// Sets each definition's entity type and rebuilds the lookups. A later definition with the
    /// same type id replaces an earlier one in the lookups.
    /// </summary>
    public void BuildLookups()
    {
        // Clearing first means no stale kind survives. Every kind listed below gets a new
        // dictionary, even when its list is empty.
        entityInfoDict.Clear();
        // Index writes the kind onto each definition. For definitions taken as they are from the
        // shared registries, this is a write to the registered objects.
        Index(EntityInfo.Type.BUILDING, buildings);
        Index(EntityInfo.Type.RESOURCE, items);
        Index(EntityInfo.Type.UNIT, units);
        Index(EntityInfo.Type.FLORA, floras);
        Index(EntityInfo.Type.BOAT, boats);
        Index(EntityInfo.Type.ANIMAL, animals);
        Index(EntityInfo.Type.FLAG, flags);
        Index(EntityInfo.Type.PROJECTILE, projectiles);
        Index(EntityInfo.Type.STRUCTURE, structures);
        Index(EntityInfo.Type.UTILITY, utilities);
        Index(EntityInfo.Type.WATER_CONTENT, waterContents);
        Index(EntityInfo.Type.NATURAL_RESOURCE, naturalResources);
        Index(EntityInfo.Type.LAND_ROUTE, landRoutes);
        Index(EntityInfo.Type.ICE, ices);
        Index(EntityInfo.Type.CLIFF, cliffs);
        Index(EntityInfo.Type.TRAIN, trains);
        Index(EntityInfo.Type.TRAIN_ENGINE, trainEngines);
        Index(EntityInfo.Type.TRAIN_HOPPER, trainHoppers);
        Index(EntityInfo.Type.TUNNEL, tunnels);
        Index(EntityInfo.Type.TUNNEL_SEGMENT, tunnelSegments);
        Index(EntityInfo.Type.ROAD_BRIDGE, roadBridges);
        Index(EntityInfo.Type.ROAD_BRIDGE_SEGMENT, roadBridgeSegments);

        // Research buildings are derived from every tech in the list, available or not, so they
        // follow the same rebuild as the tech lookup.
        techDict.Clear();
        researchBuildings.Clear();
        foreach (TechInfo techInfo in techs)
        {
            // A later tech with the same typeId replaces the earlier one here, though both still
            // add their research buildings below.
            techDict[techInfo.typeId] = techInfo;
            foreach (BuildingAge buildingAge in techInfo.researchBuildingAges)
            {
                // Only the first mention adds a building, which keeps first-seen order: techs
                // naming X, Y and then Y, Z give X, Y, Z.
                if (!researchBuildings.Contains(buildingAge.buildingTypeId))
                    researchBuildings.Add(buildingAge.buildingTypeId);
            }
        }

        // Only categories with at least one item get a key; GetItemsByCategory answers the others
        // with an empty list.
        itemCategoryDict.Clear();
        foreach (ResourceInfo itemInfo in items)
        {
            // The first item of a category creates and stores its list, and later items of that
            // category append to the same list.
            if (!itemCategoryDict.TryGetValue(itemInfo.category, out List<ItemID> list))
                itemCategoryDict[itemInfo.category] = list = new List<ItemID>();
            list.Add(itemInfo.typeId);
        }
    }

    void Index<T>(EntityInfo.Type type, List<T> infos) where T : EntityInfo
    {
        Dictionary<byte, EntityInfo> dict = new Dictionary<byte, EntityInfo>();
        foreach (T info in infos)
        {
            // The kind is set on every definition, including one that a later duplicate id then
            // hides from the lookup.
            info.type = type;
            dict[info.byteTypeId] = info;
        }
        entityInfoDict[type] = dict;
    }

    //////

    /// <summary>
    /// The definition of an entity kind and type id, or null when the codex has none.
    /// </summary>
    public EntityInfo GetEntityInfo(EntityInfo.Type type, byte byteTypeId)
    {
        // Either level can miss: a kind that was never indexed, or an id absent from that kind.
        // Both give null, as does a codex whose lookups were never built.
        if (entityInfoDict.TryGetValue(type, out Dictionary<byte, EntityInfo> dict) && dict.TryGetValue(byteTypeId, out EntityInfo info))
            return info;
        return null;
    }

    /// <summary>
    /// Each typed getter looks up the id's byte value, the same key Index uses. The cast holds
    /// because each kind's dictionary is filled only from its own typed list, and a miss passes
    /// null through the cast.
    /// </summary>
    public BuildingInfo GetBuildingInfo(BuildingID typeId) { return (BuildingInfo)GetEntityInfo(EntityInfo.Type.BUILDING, (byte)typeId); }
    public ResourceInfo GetItemInfo(ItemID typeId) { return (ResourceInfo)GetEntityInfo(EntityInfo.Type.RESOURCE, (byte)typeId); }
    public UnitInfo GetUnitInfo(UnitID typeId) { return (UnitInfo)GetEntityInfo(EntityInfo.Type.UNIT, (byte)typeId); }
    public FloraInfo GetFloraInfo(FloraID typeId) { return (FloraInfo)GetEntityInfo(EntityInfo.Type.FLORA, (byte)typeId); }
    public StructureInfo GetStructureInfo(StructureID typeId) { return (StructureInfo)GetEntityInfo(EntityInfo.Type.STRUCTURE, (byte)typeId); }
    public AA.BoatInfo GetBoatInfo(BoatID typeId) { return (AA.BoatInfo)GetEntityInfo(EntityInfo.Type.BOAT, (byte)typeId); }
    public WaterContentInfo GetWaterContentInfo(WaterContentID typeId) { return (WaterContentInfo)GetEntityInfo(EntityInfo.Type.WATER_CONTENT, (byte)typeId); }
    public NaturalResourceInfo GetNaturalResourceInfo(NaturalResourceID typeId) { return (NaturalResourceInfo)GetEntityInfo(EntityInfo.Type.NATURAL_RESOURCE, (byte)typeId); }

    public TechInfo GetTechInfo(TechID typeId)
    {
        // Returns null when the id is absent, including before any BuildLookups call.
        return techDict.TryGetValue(typeId, out TechInfo techInfo) ? techInfo : null;
    }

    /// <summary>
    /// The items of a category, in registry order; an empty list when none has it.
    /// </summary>
    public List<ItemID> GetItemsByCategory(Item.Category category)
    {
        // A miss returns a new empty list that is not stored, so adding to it does not change the
        // lookup; a hit returns the stored list.
        return itemCategoryDict.TryGetValue(category, out List<ItemID> list) ? list : new List<ItemID>();
    }

    /// <summary>
    /// Adds to buildingTypeAges every available building and age whose production makes the item,
    /// once each.
    /// </summary>
    public void GetBuildingTypesByItemProduction(ItemID itemTypeId, List<BuildingAge> buildingTypeAges)
    {
        // Walks the building list directly, not the lookups, so it reflects changes made since the
        // last rebuild.
        foreach (BuildingInfo buildingInfo in buildings)
        {
            if (!buildingInfo.isAvailable)
                continue;
            // Every age in the building's component dictionary is checked; the null check skips
            // ages that give no production data.
            foreach (Age age in buildingInfo.ageComponentsDict.Keys)
            {
                BuildingProductionDataInfo productionInfo = buildingInfo.GetAgeCompInfo<BuildingProductionDataInfo>(age);
                BuildingAge buildingAge = new BuildingAge(buildingInfo.typeId, age);
                // The Contains check also skips pairs the caller already put in the list, so
                // repeated calls with the same list add nothing twice.
                if (productionInfo != null && productionInfo.GetItemTypesProduced().Contains(itemTypeId) && !buildingTypeAges.Contains(buildingAge))
                    buildingTypeAges.Add(buildingAge);
            }
        }
    }

    public NaturalResourceID GetNaturalResourceByItemTypeId(ItemID itemTypeId)
    {
        // Find returns the first match in list order, so when two resources give the same item the
        // earlier one wins. The result is _NONE when no resource gives it.
        NaturalResourceInfo info = naturalResources.Find(_n => _n.outputItemTypeId == itemTypeId);
        return info != null ? info.typeId : NaturalResourceID._NONE;
    }

    public ItemID GetItemByNaturalResourceId(NaturalResourceID naturalResourceTypeId)
    {
        // Searches the list rather than the lookups, returning the output item of the first
        // resource with that id, or _NONE.
        NaturalResourceInfo info = naturalResources.Find(_n => _n.typeId == naturalResourceTypeId);
        return info != null ? info.outputItemTypeId : ItemID._NONE;
    }

    public List<NaturalResourceInfo> GetNaturalResources()
    {
        // Returns the live list rather than a copy, so a caller's edits change this codex; the
        // same holds for GetWaterContents and GetFloras.
        return naturalResources;
    }

    public List<NaturalResourceID> GetNaturalResourceTypeIds()
    {
        // Builds a new list on each call, in list order.
        return naturalResources.ConvertAll(_n => _n.typeId);
    }

    public List<WaterContentInfo> GetWaterContents()
    {
        return waterContents;
    }

    public List<FloraInfo> GetFloras()
    {
        return floras;
    }

    /// <summary>
    /// Adds the available techs of a category that the building at that age researches, skipping
    /// those already in the list.
    /// </summary>
    public void GetAvailableTechs(TechCategory category, BuildingAge buildingAge, ref List<TechInfo> techInfos)
    {
        // Walks the tech list, so two entries sharing a typeId are both offered if they pass.
        // techInfos must be non-null and keeps whatever it already held.
        foreach (TechInfo techInfo in techs)
        {
            if (techInfo.isAvailable && techInfo.category == category && techInfo.researchBuildingAges.Contains(buildingAge) && !techInfos.Contains(techInfo))
                techInfos.Add(techInfo);
        }
    }

    public void GetAvailableTechsByCategory(TechCategory category, ref List<TechInfo> techInfos)
    {
        foreach (TechInfo techInfo in techs)
        {
            // The same test as GetAvailableTechs, without the research building condition.
            if (techInfo.isAvailable && techInfo.category == category && !techInfos.Contains(techInfo))
                techInfos.Add(techInfo);
        }
    }

    public int GetAvailableTechCount()
    {
        // Counts available entries in the list, duplicates included.
        return techs.FindAll(_t => _t.isAvailable).Count;
    }

    /// <summary>
    /// All items sorted by their display name.
    /// </summary>
    public List<ResourceInfo> GetAlphabeticalItems()
    {
        // Sorts a copy so the items list keeps registry order. Ordinal comparison orders by
        // character code, so "Zinc" sorts before "apple", and List.Sort may reorder items with
        // equal names.
        List<ResourceInfo> list = new List<ResourceInfo>(items);
        list.Sort((_a, _b) => string.Compare(_a.GetName(), _b.GetName(), StringComparison.Ordinal));
        return list;
    }

    public List<ItemID> GetAlphabeticalItemTypes()
    {
        // Keeps the order of GetAlphabeticalItems.
        return GetAlphabeticalItems().ConvertAll(_i => _i.typeId);
    }

    public List<BuildingInfo> GetAlphabeticalBuildings()
    {
        // The same sort as GetAlphabeticalItems, applied to a copy of the buildings.
        List<BuildingInfo> list = new List<BuildingInfo>(buildings);
        list.Sort((_a, _b) => string.Compare(_a.GetName(), _b.GetName(), StringComparison.Ordinal));
        return list;
    }

    //////

    /// <summary>
    /// Writes the definitions as the JSON files a mod overrides, one per kind, into the "Codex"
    /// folder under the persistent data path.
    /// </summary>
    public void ExportDefaultToJson()
    {
        // CreateDirectory does nothing when the folder exists, and WriteAllText replaces a file of
        // the same name, so a second export overwrites the first.
        string folder = Path.Combine(Application.persistentDataPath, "Codex");
        Directory.CreateDirectory(folder);
        // TypeNameHandling.Auto writes a type name wherever a value's type differs from its
        // declared type. ApplyMod reads with the same setting and can therefore rebuild those
        // subclasses.
        JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        void Write(string name, object value)
        {
            File.WriteAllText(Path.Combine(folder, name + ".json"), JsonConvert.SerializeObject(value, Formatting.Indented, settings));
        }

        // Each wrapper holds the live list, so the files show the codex as it stands, mod changes
        // included. These file names are the ones ApplyMod reads back.
        Write("Buildings", new BuildingsOverrideInfo { buildings = buildings });
        Write("Resources", new ResourcesOverrideInfo { resources = items });
        Write("Units", new UnitsOverrideInfo { units = units });
        Write("Techs", new TechsOverrideInfo { techs = techs });
        Write("Flora", new FloraOverrideInfo { flora = floras });
        Write("Boats", new AA.BoatsOverrideInfo { boats = boats });
        Write("Animals", new AA.AnimalsOverrideInfo { animals = animals });
        Write("Structures", new StructuresOverrideInfo { structures = structures });
        Write("NaturalResources", new NaturalResourcesOverrideInfo { naturalResources = naturalResources });
        Write("LandRoutes", new LandRoutesOverrideInfo { landRoutes = landRoutes });
        Write("Projectiles", new ProjectilesOverrideInfo { projectiles = projectiles });
        Write("Global", globalInfo);
        Write("Terrain", terrainInfo);
        Write("Player", playerInfo);
        // The market settings are written by their own Export rather than by this serializer.
        File.WriteAllText(Path.Combine(folder, "Market.json"), marketInfo.Export());
    }

    //////

    /// <summary>
    /// Applies a mod's override files (those ExportDefaultToJson writes) from its folder: listed
    /// definitions replace those of the same type id, the id lists disable, enable or pre-research,
    /// and the settings files replace the settings; then the lookups are rebuilt. A definition
    /// that is flagged is copied first, since the registries' own objects are shared by every codex.
    /// </summary>
    public void ApplyMod(string rootDirectory)
    {
        // Replace makes the serializer build new collections instead of adding to existing ones. A
        // list in a settings file therefore replaces the list already held rather than being
        // appended to it.
        JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, ObjectCreationHandling = ObjectCreationHandling.Replace };

        T Read<T>(string name) where T : class
        {
            string path = Path.Combine(rootDirectory, name + ".json");
            // A missing file gives null, and the matching section below is skipped.
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path), settings) : null;
        }

        // Writes into the existing settings object, so values absent from the file keep their
        // current ones.
        void Populate(string name, object target)
        {
            string path = Path.Combine(rootDirectory, name + ".json");
            if (File.Exists(path))
                JsonConvert.PopulateObject(File.ReadAllText(path), target, settings);
        }

        // Matches by byte type id: an override with a known id takes that slot, and any other is
        // appended. With ids 1, 2, 3 and overrides 2' and 5, the list becomes 1, 2', 3, 5.
        void Replace<T>(List<T> infos, List<T> overrides) where T : EntityInfo
        {
            foreach (T info in overrides)
            {
                int index = infos.FindIndex(_i => _i.byteTypeId == info.byteTypeId);
                if (index >= 0)
                    infos[index] = info;
                else
                    infos.Add(info);
            }
        }

        // The JSON round trip makes a separate copy before flag runs, so the flag reaches only
        // this codex. Only what the serializer writes is carried into the copy.
        void Flag<T>(List<T> infos, List<int> ids, Func<T, byte> typeId, Action<T> flag) where T : class
        {
            for (int i = 0; i < infos.Count; i++)
            {
                // The byte id widens to int for the comparison with the file's ids.
                if (ids.Contains(typeId(infos[i])))
                {
                    T copy = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(infos[i], settings), settings);
                    flag(copy);
                    infos[i] = copy;
                }
            }
        }

        void Remove<T>(List<T> infos, List<int> ids) where T : EntityInfo
        {
            // Removed definitions drop out of the lookups at the rebuild, so their getters return
            // null afterwards.
            infos.RemoveAll(_i => ids.Contains(_i.byteTypeId));
        }

        BuildingsOverrideInfo buildingsOverride = Read<BuildingsOverrideInfo>("Buildings");
        if (buildingsOverride != null)
        {
            // Replacement runs before flagging, so the flags also reach definitions the file just
            // added or replaced. Enabling runs after disabling, so an id in both lists ends
            // enabled.
            Replace(buildings, buildingsOverride.buildings);
            Flag(buildings, buildingsOverride.disabledBuildingIds, _b => _b.byteTypeId, _b => _b.isAvailable = false);
            Flag(buildings, buildingsOverride.enabledBuildingIds, _b => _b.byteTypeId, _b => _b.isAvailable = true);
        }
        ResourcesOverrideInfo resourcesOverride = Read<ResourcesOverrideInfo>("Resources");
        if (resourcesOverride != null)
        {
            Replace(items, resourcesOverride.resources);
            Flag(items, resourcesOverride.disabledResourceIds, _r => _r.byteTypeId, _r => _r.isAvailable = false);
        }
        TechsOverrideInfo techsOverride = Read<TechsOverrideInfo>("Techs");
        if (techsOverride != null)
        {
            // Techs are matched by TechID rather than by byte id, with the same replace-or-append
            // rule as Replace.
            foreach (TechInfo techInfo in techsOverride.techs)
            {
                int index = techs.FindIndex(_t => _t.typeId == techInfo.typeId);
                if (index >= 0)
                    techs[index] = techInfo;
                else
                    techs.Add(techInfo);
            }
            // Disabling and pre-research also go through copies; the tech ids are compared as
            // bytes.
            Flag(techs, techsOverride.disabledTechIds, _t => (byte)_t.typeId, _t => _t.isAvailable = false);
            Flag(techs, techsOverride.preresearchedTechIds, _t => (byte)_t.typeId, _t => _t.isPreResearched = true);
        }
        UnitsOverrideInfo unitsOverride = Read<UnitsOverrideInfo>("Units");
        if (unitsOverride != null)
        {
            Replace(units, unitsOverride.units);
            // Disabled units, and the disabled entries of the kinds below, are removed from their
            // lists instead of flagged.
            Remove(units, unitsOverride.disabledUnitIds);
        }
        FloraOverrideInfo floraOverride = Read<FloraOverrideInfo>("Flora");
        if (floraOverride != null)
        {
            Replace(floras, floraOverride.flora);
            Remove(floras, floraOverride.disabledFloraIds);
        }
        AA.BoatsOverrideInfo boatsOverride = Read<AA.BoatsOverrideInfo>("Boats");
        if (boatsOverride != null)
        {
            Replace(boats, boatsOverride.boats);
            Remove(boats, boatsOverride.disabledBoatIds);
        }
        AA.AnimalsOverrideInfo animalsOverride = Read<AA.AnimalsOverrideInfo>("Animals");
        if (animalsOverride != null)
        {
            Replace(animals, animalsOverride.animals);
            Remove(animals, animalsOverride.disabledAnimalIds);
        }
        StructuresOverrideInfo structuresOverride = Read<StructuresOverrideInfo>("Structures");
        if (structuresOverride != null)
        {
            Replace(structures, structuresOverride.structures);
            Remove(structures, structuresOverride.disabledStructureIds);
        }
        NaturalResourcesOverrideInfo naturalResourcesOverride = Read<NaturalResourcesOverrideInfo>("NaturalResources");
        if (naturalResourcesOverride != null)
        {
            Replace(naturalResources, naturalResourcesOverride.naturalResources);
            Remove(naturalResources, naturalResourcesOverride.disabledNaturalResourceIds);
        }
        LandRoutesOverrideInfo landRoutesOverride = Read<LandRoutesOverrideInfo>("LandRoutes");
        // The land route file is used only for replacing or adding definitions.
        if (landRoutesOverride != null)
            Replace(landRoutes, landRoutesOverride.landRoutes);
        ProjectilesOverrideInfo projectilesOverride = Read<ProjectilesOverrideInfo>("Projectiles");
        if (projectilesOverride != null)
        {
            Replace(projectiles, projectilesOverride.projectiles);
            Remove(projectiles, projectilesOverride.disabledProjectileIds);
        }
        // Settings files are read after the definition files, and each one is optional.
        Populate("Global", globalInfo);
        Populate("Terrain", terrainInfo);
        Populate("Player", playerInfo);
        Populate("Market", marketInfo);

        // Rebuilding makes added, copied and removed definitions visible to the lookups and sets
        // the kind on new ones.
        BuildLookups();
    }

    //////

    public int Serialise(byte[] buffer, int offset)
    {
        // The order of these writes is the binary layout and must match Deserialise call for call.
        // Each call returns the offset just past what it wrote.
        offset = globalInfo.Serialise(buffer, offset);
        offset = terrainInfo.Serialise(buffer, offset);
        offset = playerInfo.Serialise(buffer, offset);
        offset = marketInfo.Serialise(buffer, offset);

        // uiOverrideInfo and researchBuildings are not written; researchBuildings comes back from
        // BuildLookups after decoding.
        offset = DataEncoder.EncodeExtList(buildings, buffer, offset);
        offset = DataEncoder.EncodeExtList(items, buffer, offset);
        offset = DataEncoder.EncodeExtList(units, buffer, offset);
        offset = DataEncoder.EncodeExtList(techs, buffer, offset);
        offset = DataEncoder.EncodeExtList(floras, buffer, offset);
        offset = DataEncoder.EncodeExtList(boats, buffer, offset);
        offset = DataEncoder.EncodeExtList(animals, buffer, offset);
        offset = DataEncoder.EncodeExtList(flags, buffer, offset);
        offset = DataEncoder.EncodeExtList(projectiles, buffer, offset);
        offset = DataEncoder.EncodeExtList(structures, buffer, offset);
        offset = DataEncoder.EncodeExtList(utilities, buffer, offset);
        offset = DataEncoder.EncodeExtList(waterContents, buffer, offset);
        offset = DataEncoder.EncodeExtList(naturalResources, buffer, offset);
        offset = DataEncoder.EncodeExtList(landRoutes, buffer, offset);
        offset = DataEncoder.EncodeExtList(ices, buffer, offset);
        offset = DataEncoder.EncodeExtList(cliffs, buffer, offset);
        offset = DataEncoder.EncodeExtList(trains, buffer, offset);
        offset = DataEncoder.EncodeExtList(trainEngines, buffer, offset);
        offset = DataEncoder.EncodeExtList(trainHoppers, buffer, offset);
        offset = DataEncoder.EncodeExtList(tunnels, buffer, offset);
        offset = DataEncoder.EncodeExtList(tunnelSegments, buffer, offset);
        offset = DataEncoder.EncodeExtList(roadBridges, buffer, offset);
        offset = DataEncoder.EncodeExtList(roadBridgeSegments, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        // Each settings object is created fresh and then decoded, so nothing from the previous
        // settings remains.
        globalInfo = new GlobalInfo();
        offset = globalInfo.Deserialise(buffer, offset);
        terrainInfo = new TerrainInfo();
        offset = terrainInfo.Deserialise(buffer, offset);
        playerInfo = new PlayerInfo();
        offset = playerInfo.Deserialise(buffer, offset);
        marketInfo = new MarketInfo();
        offset = marketInfo.Deserialise(buffer, offset);

        // Each list is replaced by the decoded one, so afterwards the codex holds none of the
        // lists Init took from the registries.
        offset = DataEncoder.DecodeExtList(out buildings, buffer, offset);
        offset = DataEncoder.DecodeExtList(out items, buffer, offset);
        offset = DataEncoder.DecodeExtList(out units, buffer, offset);
        offset = DataEncoder.DecodeExtList(out techs, buffer, offset);
        offset = DataEncoder.DecodeExtList(out floras, buffer, offset);
        offset = DataEncoder.DecodeExtList(out boats, buffer, offset);
        offset = DataEncoder.DecodeExtList(out animals, buffer, offset);
        offset = DataEncoder.DecodeExtList(out flags, buffer, offset);
        offset = DataEncoder.DecodeExtList(out projectiles, buffer, offset);
        offset = DataEncoder.DecodeExtList(out structures, buffer, offset);
        offset = DataEncoder.DecodeExtList(out utilities, buffer, offset);
        offset = DataEncoder.DecodeExtList(out waterContents, buffer, offset);
        offset = DataEncoder.DecodeExtList(out naturalResources, buffer, offset);
        offset = DataEncoder.DecodeExtList(out landRoutes, buffer, offset);
        offset = DataEncoder.DecodeExtList(out ices, buffer, offset);
        offset = DataEncoder.DecodeExtList(out cliffs, buffer, offset);
        offset = DataEncoder.DecodeExtList(out trains, buffer, offset);
        offset = DataEncoder.DecodeExtList(out trainEngines, buffer, offset);
        offset = DataEncoder.DecodeExtList(out trainHoppers, buffer, offset);
        offset = DataEncoder.DecodeExtList(out tunnels, buffer, offset);
        offset = DataEncoder.DecodeExtList(out tunnelSegments, buffer, offset);
        offset = DataEncoder.DecodeExtList(out roadBridges, buffer, offset);
        offset = DataEncoder.DecodeExtList(out roadBridgeSegments, buffer, offset);

        // The lookups and researchBuildings are not part of the binary form, so they are rebuilt
        // here from the decoded lists.
        BuildLookups();
        return offset;
    }
}
