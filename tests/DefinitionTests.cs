/*
 * Checks three things about the game's static definition lists. First, they register at program
 * start with distinct type ids, and the codex generated by the scene's Game answers item, building
 * and tech lookups. Second, definitions, a building override and the whole codex give identical
 * bytes after a DataEncoder encode, decode and re-encode. Third, the codex's JSON export omits its
 * ignored fields and reads back into the same text and subclasses. Every test begins with
 * StartGame, and the export tests share the on-disk Codex folder, which ExportedJson deletes
 * before each export. Membership of the "program" xUnit collection keeps these tests from running
 * in parallel with the other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's definitions register themselves at start, the codex answers from them,
/// and they survive DataEncoder and JSON round trips.
/// </summary>
[Collection("program")]
public class DefinitionTests
{
    /// <summary>
    /// TypeNameHandling.Auto lets exported $type entries bring subclasses such as
    /// EngineeringTechInfo back. ObjectCreationHandling.Replace makes read collections replace
    /// anything a constructor already put in them, so read-back lists hold exactly the exported
    /// elements.
    /// </summary>
    static readonly JsonSerializerSettings jsonReadSettings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
    };

    /// <summary>
    /// The player's start, then the game the scene holds, playing with the latest codex.
    /// </summary>
    static Game StartGame()
    {
        TestProgram.Start();
        // An existing Game instance in the scene is reused; only when there is none is a
        // GameObject created to host a new component.
        Game game = Game.instance != null ? Game.instance : new GameObject("Game").AddComponent<Game>();
        // Without forceReloaded an already generated codex is kept, as the reload test checks, so
        // repeated starts hand back the same codex object.
        game.GenerateLatestCodex();
        return game;
    }

    /// <summary>
    /// Passes only for a non-empty list whose ids are all distinct; ids are projected to int so one
    /// helper serves every id enum.
    /// </summary>
    static void AssertRegistered<T>(List<T> definitions, Func<T, int> typeId)
    {
        Assert.NotEmpty(definitions);
        List<int> ids = definitions.ConvertAll(_d => typeId(_d));
        // Comparing the distinct count with the total catches repeats: ids {1, 2, 2} give 2
        // distinct against 3 and fail.
        Assert.Equal(ids.Count, ids.Distinct().Count());
    }

    static byte[] Encode<T>(T value)
    {
        // The 32 MiB scratch buffer bounds the encoded size; only the bytes up to the returned end
        // offset are copied out, so callers compare exact encodings.
        byte[] buffer = new byte[32 * 1024 * 1024];
        int end = DataEncoder.Encode(value, buffer, 0);
        return buffer.AsSpan(0, end).ToArray();
    }

    /// <summary>
    /// Decodes what value encodes to: the copy reads exactly those bytes and encodes to them again.
    /// </summary>
    static T AssertRoundTrips<T>(T value)
    {
        byte[] bytes = Encode(value);
        int end = DataEncoder.Decode(out T copy, bytes, 0);
        // Decode must consume every encoded byte, so the offset it returns equals the length of
        // the encoding.
        Assert.Equal(bytes.Length, end);
        // A null value decodes to null, so the check that the copy is a distinct object applies
        // only to non-null values.
        if (value != null)
            Assert.NotSame(value, copy);
        // Re-encoding the copy must reproduce the same bytes, which compares every encoded field
        // without relying on any equality members of the types.
        Assert.Equal(bytes, Encode(copy));
        return copy;
    }

    static string ExportedJson(Codex codex, string name)
    {
        // The export writes one JSON file per definition group under this folder; deleting it
        // first ensures the file read afterwards comes from this export.
        string folder = Path.Combine(Application.persistentDataPath, "Codex");
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
        codex.ExportDefaultToJson();
        return File.ReadAllText(Path.Combine(folder, name + ".json"));
    }

    [Fact]
    public void DefinitionsRegisterAtStartAndTheCodexAnswersLookups()
    {
        Codex codex = StartGame().codex;

        // Each definition list is checked separately; the int casts let ids of different enums
        // share AssertRegistered.
        AssertRegistered(Buildings.Get(), _b => (int)_b.typeId);
        AssertRegistered(Items.Get(), _i => (int)_i.typeId);
        AssertRegistered(Units.Get(), _u => (int)_u.typeId);
        AssertRegistered(Techs.Get(), _t => (int)_t.typeId);
        AssertRegistered(Floras.Get(), _f => (int)_f.typeId);
        AssertRegistered(Structures.Get(), _s => (int)_s.typeId);
        AssertRegistered(Boats.Get(), _b => (int)_b.typeId);
        AssertRegistered(AA.Animals.Get(), _a => (int)_a.typeId);

        Assert.Equal(Item.Category.FOOD_LUXURY, codex.GetItemInfo(ItemID.BREAD).category);
        List<BuildingAge> breadMakers = new List<BuildingAge>();
        // The production lookup fills the caller's list with building-and-age pairs, so a level-1
        // bakery must be among bread's makers.
        codex.GetBuildingTypesByItemProduction(ItemID.BREAD, breadMakers);
        Assert.Contains(new BuildingAge(BuildingID.Bakery, Age.LEVEL_1), breadMakers);
        List<TechInfo> miningTechs = new List<TechInfo>();
        // The list is filled through ref, and every entry it holds must be a mining tech.
        codex.GetAvailableTechsByCategory(TechCategory.MINING, ref miningTechs);
        Assert.Contains(miningTechs, _t => _t.typeId == TechID.MINING_1);
        Assert.All(miningTechs, _t => Assert.Equal(TechCategory.MINING, _t.category));
        BuildingInfo bakery = BuildingID.Bakery.ToInfo();
        // ToInfo must return the very instance the codex holds, not an equal copy.
        Assert.Same(codex.GetBuildingInfo(BuildingID.Bakery), bakery);
        Assert.Equal(EntityInfo.Type.BUILDING, bakery.type);
    }

    [Fact]
    public void DefinitionsRoundTripThroughDataEncoderAndJson()
    {
        Codex codex = StartGame().codex;

        // Each definition kind passes the encode, decode, re-encode check.
        AssertRoundTrips(codex.GetBuildingInfo(BuildingID.Bakery));
        AssertRoundTrips(codex.GetUnitInfo(UnitID.CARRIER));
        AssertRoundTrips(codex.GetTechInfo(TechID.ENGINEERING_1));
        BuildingOverrideInfo overrides = new BuildingOverrideInfo();
        overrides.overrideBuildings.Add(new BuildingOverrideBuildingInfo { buildingTypeId = BuildingID.Bakery, presetState = BuildingOverrideBuildingInfo.BuildingPresetState.Disabled });
        // The override list must come back with exactly one entry, keeping its building id and
        // disabled preset state.
        BuildingOverrideBuildingInfo overrideCopy = AssertRoundTrips(overrides).overrideBuildings.Single();
        Assert.Equal(BuildingID.Bakery, overrideCopy.buildingTypeId);
        Assert.Equal(BuildingOverrideBuildingInfo.BuildingPresetState.Disabled, overrideCopy.presetState);
        // The decoded codex is a separate object that still answers lookups by id.
        Codex codexCopy = AssertRoundTrips(codex);
        Assert.Equal(BuildingID.Bakery, codexCopy.GetBuildingInfo(BuildingID.Bakery).typeId);

        string json = ExportedJson(codex, "Buildings");
        JObject bakeryJson = (JObject)JObject.Parse(json)["buildings"].First(_b => _b["typeId"].ToObject<BuildingID>() == BuildingID.Bakery);
        // None of these fields may appear on the bakery entry.
        foreach (string ignored in new[] { "uid", "type", "byteTypeId", "zzz_maxFlags", "zzz_unlockEnergyCost", "zzz_destructionTime1" })
            Assert.Null(bakeryJson.Property(ignored));
        // ageComponentsDict must still be written.
        Assert.NotNull(bakeryJson.Property("ageComponentsDict"));
        BuildingsOverrideInfo readBack = JsonConvert.DeserializeObject<BuildingsOverrideInfo>(json, jsonReadSettings);
        // Reading the buildings file back and writing it again, indented and with Auto type names,
        // must reproduce the exported text character for character.
        Assert.Equal(json, JsonConvert.SerializeObject(readBack, Formatting.Indented, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }));
    }

    [Fact]
    public void CodexLookupsFollowAvailabilityResearchBuildingsAndReload()
    {
        Game game = StartGame();
        Codex codex = game.codex;

        // The desert well also makes water but is not available; a second call adds nothing new.
        List<BuildingAge> waterMakers = new List<BuildingAge>();
        codex.GetBuildingTypesByItemProduction(ItemID.WATER, waterMakers);
        Assert.Contains(new BuildingAge(BuildingID.Well, Age.LEVEL_1), waterMakers);
        Assert.DoesNotContain(waterMakers, _a => _a.buildingTypeId == BuildingID.Desert_Well);
        // The desert well still has a definition, so its absence from the lookup comes from
        // availability, not from being unknown.
        Assert.NotNull(codex.GetBuildingInfo(BuildingID.Desert_Well));
        int count = waterMakers.Count;
        codex.GetBuildingTypesByItemProduction(ItemID.WATER, waterMakers);
        Assert.Equal(count, waterMakers.Count);

        // Category lookups return ids in this order, bread then chocolate. A category with no
        // items gives an empty list, while the None ids give null infos.
        Assert.Equal(new List<ItemID> { ItemID.BREAD, ItemID.CHOCOLATE }, codex.GetItemsByCategory(Item.Category.FOOD_LUXURY));
        Assert.Empty(codex.GetItemsByCategory(Item.Category.TERRITORY_CRYSTAL));
        Assert.Null(codex.GetBuildingInfo(BuildingID.None));
        Assert.Null(codex.GetTechInfo(TechID._NONE));

        List<TechInfo> firstWorkshopTechs = new List<TechInfo>();
        // This overload narrows by researching building and age: a level-1 workshop offers the
        // first mining tech but not the second.
        codex.GetAvailableTechs(TechCategory.MINING, new BuildingAge(BuildingID.Workshop, Age.LEVEL_1), ref firstWorkshopTechs);
        Assert.Contains(firstWorkshopTechs, _t => _t.typeId == TechID.MINING_1);
        Assert.DoesNotContain(firstWorkshopTechs, _t => _t.typeId == TechID.MINING_2);
        List<TechInfo> tradeTechs = new List<TechInfo>();
        codex.GetAvailableTechsByCategory(TechCategory.TRADE, ref tradeTechs);
        // A defined tech can still be withheld from the available list, as the trade visit
        // interval tech is.
        Assert.DoesNotContain(tradeTechs, _t => _t.typeId == TechID.TRADE_VISIT_INTERVAL_1);
        Assert.NotNull(codex.GetTechInfo(TechID.TRADE_VISIT_INTERVAL_1));

        game.GenerateLatestCodex();
        Assert.Same(codex, game.codex);
        // Only with forceReloaded is a new codex made, and it holds new info objects that still
        // carry the same data.
        game.GenerateLatestCodex(forceReloaded: true);
        Assert.NotSame(codex, game.codex);
        Assert.NotSame(codex.GetItemInfo(ItemID.BREAD), game.codex.GetItemInfo(ItemID.BREAD));
        Assert.Equal(Item.Category.FOOD_LUXURY, game.codex.GetItemInfo(ItemID.BREAD).category);
    }

    [Fact]
    public void DataEncoderKeepsDefinitionSubclassesNullsAndFuelCategories()
    {
        Codex codex = StartGame().codex;

        TechInfo engineering = AssertRoundTrips(codex.GetTechInfo(TechID.ENGINEERING_1));
        // The copy keeps its EngineeringTechInfo subclass and the 1.2 multiplier, so the encoding
        // carries the concrete type.
        Assert.Equal(1.2f, Assert.IsType<EngineeringTechInfo>(engineering).vehicleSpeedIncreaseMultiplier);
        Assert.Equal(codex.GetTechInfo(TechID.ENGINEERING_1).gridLines, engineering.gridLines);
        // A tech whose gridLines is null must decode with null, not an empty list.
        Assert.Null(AssertRoundTrips(codex.techs.First(_t => _t.gridLines == null)).gridLines);

        BuildingInfo bakery = AssertRoundTrips(codex.GetBuildingInfo(BuildingID.Bakery));
        Assert.Contains(ItemID.BREAD, bakery.GetAgeCompInfo<BuildingProductionDataInfo>(Age.LEVEL_1).GetItemTypesProduced());
        BuildingInfo blastFurnace = AssertRoundTrips(codex.GetBuildingInfo(BuildingID.Blast_Furnace));
        // Across all ages the blast furnace holds exactly one fuel consumption component; its
        // single requirement names the FUEL category rather than an item.
        BuildingFuelConsumptionDataInfo fuel = blastFurnace.ageComponentsDict.Values.SelectMany(_l => _l).OfType<BuildingFuelConsumptionDataInfo>().Single();
        Assert.Equal(Item.Category.FUEL, fuel.fuelRequirements.Single().itemCategory);

        // A null reference of a definition type also round-trips to null.
        Assert.Null(AssertRoundTrips<BuildingInfo>(null));
    }

    [Fact]
    public void JsonExportOfTechsKeepsSubclassesAndLeavesOutIgnoredFields()
    {
        Codex codex = StartGame().codex;

        string json = ExportedJson(codex, "Techs");
        JObject engineeringJson = (JObject)JObject.Parse(json)["techs"].First(_t => _t["typeId"].ToObject<TechID>() == TechID.ENGINEERING_1);
        // The engineering entry in the exported techs file must leave out byteTypeId and these
        // zzz_ fields.
        Assert.Null(engineeringJson.Property("byteTypeId"));
        Assert.Null(engineeringJson.Property("zzz_energyCost"));
        Assert.Null(engineeringJson.Property("zzz_researchBuildings"));

        TechsOverrideInfo readBack = JsonConvert.DeserializeObject<TechsOverrideInfo>(json, jsonReadSettings);
        // Read back with the Auto type names, the entry is again an EngineeringTechInfo with its
        // multiplier, and no tech is lost or added.
        EngineeringTechInfo engineering = Assert.IsType<EngineeringTechInfo>(readBack.techs.Single(_t => _t.typeId == TechID.ENGINEERING_1));
        Assert.Equal(1.2f, engineering.vehicleSpeedIncreaseMultiplier);
        Assert.Equal(codex.techs.Count, readBack.techs.Count);
    }
    [Fact]
    public void TechRequirementsNameTheTechsTheDefinitionsMean()
    {
        Codex codex = StartGame().codex;

        // A tech needs an earlier tech of its own tree (Seafaring's COMPASS and MAGNET have no definition).
        foreach (TechInfo tech in codex.techs)
            foreach (Requirement requirement in tech.requirements.FindAll(_r => _r.type == Requirement.Type.Tech_Researched))
            {
                // Requirements store their target as an int, so it is cast to TechID for the
                // lookup.
                TechID neededId = (TechID)requirement.targetId;
                TechInfo needed = codex.GetTechInfo(neededId);
                if (neededId == TechID.COMPASS || neededId == TechID.MAGNET)
                    continue;
                // The needed tech must exist, share the category, and be researched at the same or
                // an earlier age of its first research building; the message names both ids so the
                // failing pair is visible.
                Assert.True(needed != null && needed.category == tech.category && needed.researchBuildingAges[0].age <= tech.researchBuildingAges[0].age, tech.typeId + " needs " + requirement.targetId);
            }

        // Buildings name techs by number: each is a named tech, or one of the road bridge techs.
        foreach (BuildingInfo building in Buildings.Get())
            foreach (BuildingConstructionDataInfo construction in building.ageComponentsDict.Values.SelectMany(_l => _l).OfType<BuildingConstructionDataInfo>())
                foreach (Requirement requirement in construction.requirements.FindAll(_r => _r.type == Requirement.Type.Tech_Researched))
                    Assert.True(Enum.IsDefined((TechID)requirement.targetId) || requirement.targetId is >= 130 and <= 132, building.typeId + " needs " + requirement.targetId);
        // A known building requirement is asserted directly, so the loops above cannot pass merely
        // because every list was empty.
        Assert.Contains(BuildingID.Brickyard.ToInfo().GetAgeCompInfo<BuildingConstructionDataInfo>(Age.LEVEL_1).requirements, _r => _r.targetId == (int)TechID.BRICKWORK_1);
    }

    [Fact]
    public void NumberedIdsMeanWhatTheirTutorialStepsFieldsAndCollectorsSay()
    {
        StartGame();
        // Builds the tutorial and returns the first requirement of the first objective in the
        // single segment for that dialogue step; Single fails when the step is absent or repeated.
        Requirement Step(TutorialCreator tutorial, TutorialDialogueID step) => tutorial.Create().segments.Single(_s => _s.dialogueId == step).objectives[0].requirements[0];
        // The step's numeric targetId, cast to a building id, must name the building the step asks
        // for.
        Assert.Equal(BuildingID.Sheep_Farm, (BuildingID)Step(new Tutorial2(), TutorialDialogueID.T2_BuildSheepFarm).targetId);
        Assert.Equal(BuildingID.Residence, (BuildingID)Step(new Tutorial5(), TutorialDialogueID.T5_Build_Residence).targetId);

        // Plantable fields grow on fertile land.
        Requirement terrain = StructureID.Wheat_Field.ToInfo().baseOffsets[0].requirements.Find(_r => _r.type == Requirement.Type.IsTerrainCategory);
        // The terrain requirement must hold exactly one matchIdHash value, and cast back it must
        // be the fertile category.
        Assert.Equal(TerrainCategory.Fertile, (TerrainCategory)terrain.matchIdHash.Single());

        // A collector that puts its load down carries nothing.
        var collector = new ResourceCollectorUnit();
        // Picking stone up and then putting it down must leave the collector carrying nothing.
        collector.ToggleCarryRawMaterial(NaturalResourceID.STONE, true);
        collector.ToggleCarryRawMaterial(NaturalResourceID.STONE, false);
        Assert.False(collector.IsCarryingRawMaterial());
    }
}
