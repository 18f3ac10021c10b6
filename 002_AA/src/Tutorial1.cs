/*
 * Registers a scripted first scenario with a shared tutorial collection at game start and builds
 * its full definition as plain data on request. The static hook stores only a creator under
 * SCENARIO_A, and Create returns a new TutorialBase. That object holds the next scenario's id,
 * starting sets of visible goods and buildings, and an ordered list of segments. Each segment
 * pairs a dialogue with objectives made of requirements, action lists for its start and its
 * advance, and optional focus coordinates, rotation, bounds and flags. Later segments widen what
 * is visible and buildable through their actions, so the list's order is the lesson's order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds no fields, so the single instance stored at startup carries no state between calls, and
/// Create may be called any number of times. Each call allocates every list, set, segment,
/// objective and requirement anew. Changes made to one returned TutorialBase, such as entries added
/// to its visibility sets, therefore never reach the next one. A further lesson follows the same
/// shape: a TutorialCreator subclass, a static hook keyed by its own scenario id, and a Create
/// override returning its data.
/// </summary>
public class Tutorial1 : TutorialCreator
{
    /// <summary>
    /// With no argument the attribute uses Unity's default load type, so Unity calls this static
    /// method after the first scene has loaded, without any Tutorial1 object existing beforehand.
    /// The method must be static for Unity to call it, which is why registration happens here and
    /// not in a constructor.
    /// </summary>
    [RuntimeInitializeOnLoadMethod()]
    static void OnInit()
    {
        // The key given here has to agree with the scenarioId that Create writes, SCENARIO_A. If
        // one is changed without the other, the entry found under this key would describe itself
        // with a different id. Only the creator object goes into the collection, so no lists, sets
        // or segments exist until Create is called on it.
        TutorialManager2.tutorials.Add(ScenarioID.SCENARIO_A, new Tutorial1());
    }

    /// <summary>
    /// Builds the lesson in three stages that never read one another: the scenario link, the
    /// visibility sets, and the segment list. The segments run from camera controls and the
    /// resource panels, through placing and connecting a lumberjack hut, a residence, a well with a
    /// path, and a fishing hut. They go on to a stone deposit, a watchtower, forestry, a surface
    /// mine and larger counts of residences and fishing huts, and end with T1_CompleteTutorial.
    /// EnableBuildingToggle and DisableBuildingToggle alternate along the way, so reordering
    /// segments changes which toggle state each later segment starts from.
    /// </summary>
    public override TutorialBase Create()
    {
        // Fields of TutorialBase not assigned in this method keep the defaults TutorialBase itself
        // gives them. Every assignment below replaces a field wholesale with a newly built
        // collection, so nothing from another call or another lesson is merged in.
        TutorialBase tutorialBase = new TutorialBase();

        // Must equal the key used in OnInit. The two are written separately, so changing the
        // scenario id means changing both places together.
        tutorialBase.scenarioId = ScenarioID.SCENARIO_A;
        // Names SCENARIO_B as the scenario that follows this one. Nothing in this class reads it
        // back; it is only carried on the returned object for the code that receives it.
        tutorialBase.nextScenarioId = ScenarioID.SCENARIO_B;

        // Each group sets exactly one of two fields. The first three name a single item by
        // itemTypeId (ENERGY_L1, LOGS, WATER), while the fourth names a whole category by
        // itemCategory, FOOD_SIMPLE, and leaves itemTypeId unset. FOOD_SIMPLE appears again in the
        // category set below, and ENERGY_L1 is the focusItemTypeId of the
        // T1_ExplainEntityProductionPanel2 segment. A change to the goods listed here should be
        // checked against those two places as well. No action in the segments below is named for
        // adding goods, so this list is the only place they are set.
        tutorialBase.visibleItemSpecGroups = new List<ItemSpecGroup>()
        {
            new ItemSpecGroup{ itemTypeId = ItemID.ENERGY_L1 },
            new ItemSpecGroup{ itemTypeId = ItemID.LOGS },
            new ItemSpecGroup{ itemTypeId = ItemID.WATER },
            new ItemSpecGroup{ itemCategory = Item.Category.FOOD_SIMPLE },
        };
        // The ItemCategoryComparer is passed to the constructor before the collection initializer
        // runs. Each of the three categories is therefore added, and every later lookup in this
        // set is decided, through that comparer and not the default enum equality. The initializer
        // calls Add once per entry and discards its result, so a duplicate category listed here
        // would be dropped silently without an error. ENERGY and CONSTRUCTION appear only in this
        // set, while FOOD_SIMPLE appears here and in the item groups above.
        tutorialBase.visibleItemCategoriesHash = new HashSet<Item.Category>(new ItemCategoryComparer())
        {
            Item.Category.ENERGY, Item.Category.FOOD_SIMPLE, Item.Category.CONSTRUCTION
        };

        // Starts with Lumberjack_Hut alone and uses the default comparer for BuildingID. Further
        // buildings are named in segment start actions called after this set, in this order:
        // lumberjack again at T1_BuildLumberjackHut, path at T1_RoadToLumberjackHut1, residence at
        // T1_BuildResidence0 and well at T1_BuildWell. Then come fishing hut at
        // T1_BuildFishingHut, watchtower at T1_BuildWatchtower, forestry at T1_BuildForestry, and
        // resource collector at T1_BuildSurfaceMine. Moving one of those segments moves the point
        // in the lesson where that action runs.
        tutorialBase.visibleBuildingsHash = new HashSet<BuildingID>()
        {
            BuildingID.Lumberjack_Hut
        };

        // Holds 54 segments, taken in list order. A segment with an empty objectives list carries
        // only its dialogue, and an objective holding a bare new Requirement() keeps that
        // requirement's default type, target and amount. Typed requirements name a kind
        // (Has_Buildings, Has_Constructed_Buildings, Road_Count or Has_Forestry_Tiles), a targetId
        // cast from BuildingID to int where a building is meant, and an amount. Examples are
        // Has_Forestry_Tiles with 10 and Residence1_Hut with 3. Objectives that set no dialogueId,
        // or set _Empty, sit beside ones naming a task line such as T1_MouseControls_TaskZoom.
        tutorialBase.segments = new List<TutorialSegment>()
        {
            new TutorialSegment{ dialogueId = TutorialDialogueID.T1_Intro1, objectives = new List<GameObjective>()
            { },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.T1_Init, TutorialActionType.HideAllUI, TutorialActionType.DisableEntitySelection,
                    TutorialActionType.T1_MoveTopCentreToBottom} },

            new TutorialSegment{ dialogueId = TutorialDialogueID.T1_Intro2, objectives = new List<GameObjective>()
            { } },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_KeyboardControls,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID.T1_KeyboardControls_TaskPan, requirements = new List<Requirement>(){ new Requirement() } },
                    new GameObjective{ dialogueId = TutorialDialogueID.T1_KeyboardControls_TaskRotate, requirements = new List<Requirement>(){ new Requirement() } }
                },
                advanceActions = new List<TutorialActionType>
                    { TutorialActionType.ShowRemindersUI },
                isSkippable = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_MouseControls,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID.T1_MouseControls_TaskPan, requirements = new List<Requirement>(){ new Requirement() } },
                    new GameObjective{ dialogueId = TutorialDialogueID.T1_MouseControls_TaskZoom, requirements = new List<Requirement>(){ new Requirement() }  },
                    new GameObjective{ dialogueId = TutorialDialogueID.T1_MouseControls_TaskTilt, requirements = new List<Requirement>(){ new Requirement() }  }
                },
                isSkippable = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ResourceStorage,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>(){ new Requirement() } }
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.ShowBottomLeftUI, TutorialActionType.PromptGlobalStorageIcon,
                    TutorialActionType.DisableResourcePanelClose},
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ResourceStorage2,
                objectives = new List<GameObjective>(),
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ResourceClickOverview,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>(){ new Requirement() } }
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.PromptResourceOverviewButton },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ResourceOverview,
                objectives = new List<GameObjective>()
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ResourceCloseOverview,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>(){ new Requirement() } }
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.EnableResourcePanelClose },
                advanceActions = new List<TutorialActionType>
                    { TutorialActionType.CloseItemInfoPanel},
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildLumberjackHut,
                objectives = new List<GameObjective>()
                {
                    new GameObjective() {  requirements = new List<Requirement>()
                    {
                        new Requirement()
                    } }
                },
                startActions = new List<TutorialActionType> { TutorialActionType.ShowBottomRightUI, TutorialActionType.AddLumberjackToVisibleBuildingsHash }
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ExplainConstructionPanel,
                objectives = new List<GameObjective>()
                {
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.HideEntityInfoPanel },
                advanceActions = new List<TutorialActionType>
                    { TutorialActionType.HideConstructionBlackoutDialogue},
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_PlaceLumberjackHut,
                objectives = new List<GameObjective>()
                {
                    new GameObjective() {  requirements = new List<Requirement>()
                    {
                        new Requirement() { type = Requirement.Type.Has_Buildings, targetId = (int)BuildingID.Lumberjack_Hut, amount = 1 }
                    } }
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.SetHighlightBuildLocation
                },
                advanceActions = new List<TutorialActionType>{
                    TutorialActionType.ClearHighlightBuildLocation,
                    TutorialActionType.ReturnToSelectMode,
                    TutorialActionType.EnableItemInfoConsumptionMenu,
                    TutorialActionType.DisableBuildingToggle
                },
                focusCoords = new List<FloorIntVector2>(){ new FloorIntVector2(121, 119) },
                focusRotation = FloorIntVector2.DEFAULT_ROTATION,
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ExplainEntityConstruction,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ requirements = new List<Requirement>(){ new Requirement() } }
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.HideEntityInfoPanel },
            },


            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ExplainEntityConstructionPanel,
                objectives = new List<GameObjective>()
                {
                },
                advanceActions = new List<TutorialActionType>
                    { TutorialActionType.HideEntityPanelBlackoutDialogue },
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_RoadToLumberjackHut1,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>(){ new Requirement() } }
                },
                startActions = new List<TutorialActionType>
                {
                    TutorialActionType.ShowBottomRightUI,
                    TutorialActionType.PromptBuildButton,
                    TutorialActionType.AddPathToVisibleBuildingsHash,
                    TutorialActionType.EnableBuildingToggle,
                    TutorialActionType.DisableBuildings,
                    TutorialActionType.DisablePaths
                },
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_RoadToLumberjackHut2,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Road_Count, amount = 2 }     } }
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.EnableRoads,
                    TutorialActionType.SetFilteredRoadCoords
                },
                focusStartCoord = new FloorIntVector2(125,116), focusEndCoord = new FloorIntVector2(125,119), isAutoAdvance = true
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_RoadToLumberjackHut3,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Road_Count, amount = 3 }     } }
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.SetFilteredRoadCoords
                },
                advanceActions = new List<TutorialActionType>{
                    TutorialActionType.DisableLandRoutes,TutorialActionType.ReturnToSelectMode
                },
                focusStartCoord = new FloorIntVector2(125,119), focusEndCoord = new FloorIntVector2(121,119), isAutoAdvance = true
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_RoadToLumberjackHut4,
                objectives = new List<GameObjective>()
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_WaitForLumberjackHutComplete,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Constructed_Buildings, targetId = (int)BuildingID.Lumberjack_Hut, amount = 1 }     } }
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.DisableBuildingToggle },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_LumberjackHutConstructionComplete,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ requirements = new List<Requirement>(){ new Requirement() } }
                },

                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_LumberjackHutWaitForBot,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{requirements = new List<Requirement>(){ new Requirement() } }
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.HideEntityInfoPanel, TutorialActionType.T1_PromptLumberjackBuilding },
                advanceActions = new List<TutorialActionType>
                    { TutorialActionType.T1_ClearInWorldPrompt },
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ExplainEntityProductionPanel1,
                objectives = new List<GameObjective>()
                {
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.T1_JumpToEntityPanelProductionTab },
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ExplainEntityProductionPanel2,
                objectives = new List<GameObjective>()
                {
                },
                focusItemTypeId = ItemID.ENERGY_L1,
                advanceActions = new List<TutorialActionType>
                    { TutorialActionType.HideEntityPanelBlackoutDialogue},
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildResidence0,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>(){ new Requirement() } }
                },
                startActions = new List<TutorialActionType>
                {
                    TutorialActionType.EnableBuildingToggle,
                    TutorialActionType.AddResidenceToVisibleBuildingsHash,
                    TutorialActionType.HideEntityInfoPanel,
                },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ExplainResidenceConstructionPanel,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>(){ new Requirement() } }
                },
                advanceActions = new List<TutorialActionType>
                    { TutorialActionType.HideConstructionBlackoutDialogue }
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_PlaceResidence,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Buildings, targetId = (int)BuildingID.Residence1_Hut, amount = 1 }     } }
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.SetHighlightBuildLocation
                },
                advanceActions = new List<TutorialActionType>{
                    TutorialActionType.ClearHighlightBuildLocation,
                    TutorialActionType.ReturnToSelectMode,
                },
                focusCoords = new List<FloorIntVector2>(){ new FloorIntVector2(125, 121) },focusRotation = FloorIntVector2.EAST,
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ConnectResidence,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Road_Count, amount = 4 }     } }
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.EnableRoads,
                    TutorialActionType.SetFilteredRoadCoords,
                    TutorialActionType.DisableBuildings
                },
                advanceActions = new List<TutorialActionType>{
                    TutorialActionType.DisableLandRoutes,TutorialActionType.ReturnToSelectMode
                },
                focusStartCoord = new FloorIntVector2(125,119), focusEndCoord = new FloorIntVector2(125,123), isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_SpeedControls,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID.T1_SpeedControls_TaskButtons, requirements = new List<Requirement>(){ new Requirement() } },
                    new GameObjective{ dialogueId = TutorialDialogueID.T1_SpeedControls_TaskSpeedUpDown, requirements = new List<Requirement>(){ new Requirement() }  },
                    new GameObjective{ dialogueId = TutorialDialogueID.T1_SpeedControls_TaskPause, requirements = new List<Requirement>(){ new Requirement() }  }
                },
                startActions = new List<TutorialActionType> { TutorialActionType.EnableGameSpeed },
                isSkippable = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_WaitForResidenceConstruction,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Constructed_Buildings, targetId = (int)BuildingID.Residence1_Hut, amount = 1 }     } }
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.DisableBuildingToggle },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_WaitForResidenceConstruction2,
                objectives = new List<GameObjective>()
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildWell,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Buildings, targetId = (int)BuildingID.Well, amount = 1 }     } }
                },
                focusCoords = new List<FloorIntVector2>(){ new FloorIntVector2(127, 121) },focusRotation = FloorIntVector2.SOUTH,
                startActions = new List<TutorialActionType>{
                    TutorialActionType.EnableBuildingToggle,
                    TutorialActionType.DisableLandRoutes,
                    TutorialActionType.SetHighlightBuildLocation,
                    TutorialActionType.AddWellToVisibleBuildingsHash
                },
                advanceActions = new List<TutorialActionType>{
                    TutorialActionType.ClearHighlightBuildLocation,
                    TutorialActionType.ReturnToSelectMode
                },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ExplainPaths,
                objectives = new List<GameObjective>()
                {
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.DisableBuildings
                },
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildPath,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() } }
                },
                focusCoords = new List<FloorIntVector2>(){ new FloorIntVector2(127, 121),new FloorIntVector2(125, 121) },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.EnablePaths,
                    TutorialActionType.EnableBuildingToggle,
                    TutorialActionType.SetFilteredPathCoords
                },
                advanceActions = new List<TutorialActionType>{
                    TutorialActionType.DisableLandRoutes,
                    TutorialActionType.DisableBuildingToggle,
                    TutorialActionType.ReturnToSelectMode
                },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildPathComplete,
                objectives = new List<GameObjective>()
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ExplainFood,
                objectives = new List<GameObjective>()
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildFishingHut,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() } }
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.EnableBuildingToggle,
                    TutorialActionType.AddFishingHutToVisibleBuildingsHash
                },
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_PlaceFishingHut,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Buildings, targetId = (int)BuildingID.Fishing_Hut, amount = 1 }     } }
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.SetHighlightBuildLocation
                },
                advanceActions = new List<TutorialActionType>{
                    TutorialActionType.ReturnToSelectMode
                },
                focusCoords = new List<FloorIntVector2>(){ new FloorIntVector2(127, 117) },focusRotation = FloorIntVector2.WEST, isFocusFlipped = true,
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ConnectFishingHut,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() } }
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.DisableBuildings,
                    TutorialActionType.EnablePaths,
                    TutorialActionType.SetFilteredPathCoords
                },
                advanceActions = new List<TutorialActionType>{
                    TutorialActionType.DisableLandRoutes,
                    TutorialActionType.ReturnToSelectMode,
                    TutorialActionType.ClearHighlightBuildLocation,
                },
                focusCoords = new List<FloorIntVector2>(){ new FloorIntVector2(127, 117),new FloorIntVector2(125, 117) },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_WaitForFishingHutConstruction,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Constructed_Buildings, targetId = (int)BuildingID.Fishing_Hut, amount = 1 }     } }
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.DisableBuildingToggle },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_WatchFirstFish,
                objectives = new List<GameObjective>()
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ClickStoneDeposit,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>(){ new Requirement() } }
                },
                startActions = new List<TutorialActionType>
                    { TutorialActionType.T1_PromptStoneNaturalResource },
                focusNaturalResourceTypeId = NaturalResourceID.STONE,
                advanceActions = new List<TutorialActionType>
                    { TutorialActionType.T1_ClearInWorldPrompt },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_StoneDepositInfo,
                objectives = new List<GameObjective>()
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildWatchtower,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>(){ new Requirement() } }
                },
                minCoord = new FloorIntVector2(90, 118),maxCoord = new FloorIntVector2(118, 140),
                startActions = new List<TutorialActionType>
                    { TutorialActionType.SetFilteredMinMaxBuildCoord,TutorialActionType.AddWatchtowerToVisibleBuildingsHash,
                    TutorialActionType.EnableBuildingToggle, TutorialActionType.EnableAllBuildings,
                    TutorialActionType.EnableLandRoutes, TutorialActionType.ClearFilteredRoadAndPathCoords },
                advanceActions = new List<TutorialActionType>
                    { TutorialActionType.ClearFilteredMinMaxBuildCoord },
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ConnectWatchtower,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>(){ new Requirement() } }
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.ToggleHotkeysOn, TutorialActionType.EnableDestroyMode
                },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildForestry,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Constructed_Buildings, targetId = (int)BuildingID.Forestry_Service, amount = 1 }     } }
                },
                startActions = new List<TutorialActionType>
                {
                    TutorialActionType.AddForestryToVisibleBuildingsHash
                },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ForestryPlantTrees,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID.T1_ForestryAllocateTiles_TaskAllocate, requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Forestry_Tiles, amount = 10 }     } },
                },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_ForestryPlantTreesComplete,
                objectives = new List<GameObjective>()
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_WaitWatchtowerComplete,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ dialogueId = TutorialDialogueID._Empty, requirements = new List<Requirement>()
                    { new Requirement() } },
                },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildSurfaceMine,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Constructed_Buildings,targetId = (int)BuildingID.Surface_Mine, amount = 1 }     } }
                },
                startActions = new List<TutorialActionType>
                {
                    TutorialActionType.AddResourceCollectorToVisibleBuildingsHash
                },
                isAutoAdvance = true,
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_SurfaceMineComplete,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ requirements = new List<Requirement>(){ new Requirement() } }
                },
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildMoreResidences,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Constructed_Buildings, targetId = (int)BuildingID.Residence1_Hut, amount = 3 }     } }
                },
                isAutoAdvance = true
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_BuildAnotherFishingHut,
                objectives = new List<GameObjective>()
                {
                    new GameObjective{ requirements = new List<Requirement>()
                    { new Requirement() { type = Requirement.Type.Has_Constructed_Buildings, targetId = (int)BuildingID.Fishing_Hut, amount = 2 }     } }
                },
                isAutoAdvance = true
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_TutorialComplete,
                objectives = new List<GameObjective>()
                {
                },
                startActions = new List<TutorialActionType>{
                    TutorialActionType.T1_CompleteTutorial
                },
            },

            new TutorialSegment{
                dialogueId = TutorialDialogueID.T1_TutorialComplete2,
                objectives = new List<GameObjective>()
            },
        };

        // The caller receives the whole definition at once, and its segments rely on actions that
        // come in pairs across segments. SetHighlightBuildLocation at a start is met by
        // ClearHighlightBuildLocation on advance, though for the fishing hut the clear sits in the
        // next segment, T1_ConnectFishingHut. Both prompt actions are met by
        // T1_ClearInWorldPrompt, and SetFilteredMinMaxBuildCoord, bounded by (90,118) and
        // (118,140), is met by ClearFilteredMinMaxBuildCoord. Road focus runs from (125,116) to
        // (125,119), then on to (121,119), the lumberjack hut's focus, with Road_Count rising 2,
        // 3, 4. A segment that opens one half should move together with the segment that closes
        // it.
        return tutorialBase;
    }
}
