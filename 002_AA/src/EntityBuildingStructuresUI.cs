/*
 * Drives the panel for setting up a building's fields. It reads only the first structure allowance
 * of the building's structure data and shows how many structures are prepared against how many are
 * allowed, as a label and a width-scaled bar. Init fills the labels and switches input into
 * structure-placement mode straight away. The listeners refresh the panel whenever the structures
 * or the input mode change, and they move the info panel back to the production section once
 * placement mode ends. ClickAutoAddStructures searches free tiles one at a time for the remaining
 * allowance and records all of them in a single CreateStructureUserCommand.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EntityBuildingStructuresUI : EntitySubInfoUI {
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI infoLbl;
    public Image progressImg;
    public Button editBtn;
    public TextMeshProUGUI editButtonLbl;
    public Button autoBtn;
    public TextMeshProUGUI descriptionLbl;

    /// <summary>
    /// Shared empty text, used both for the description when the category has no text and for the
    /// description label when not editing.
    /// </summary>
    private string emptyStr = "";
    /// <summary>
    /// Full bar width, captured once in Init; Refresh scales the bar between zero and this value.
    /// </summary>
    private float maxBarWidth;
    private Building building;
    /// <summary>
    /// Cached in Init so OnEditStructures can hand it to the structure input state.
    /// </summary>
    private StructureID structureTypeId;
    /// <summary>
    /// Built once in Init and shown by Refresh only while editing.
    /// </summary>
    private string description;
    
    public void Init(Building building) {
        this.building = building;
        // The bar's parent width minus a 10-unit margin; for example, a parent 300 wide gives a
        // full bar of 290.
        this.maxBarWidth = (progressImg.rectTransform.parent as RectTransform).sizeDelta.x - 10;

        // Only the first allowance is read, here and in Refresh and ClickAutoAddStructures.
        var data = building.structuresData.GetInfo().structureAllowances[0];
        structureTypeId = data.structureTypeId;
        titleLbl.text = Lexicon.GetPluralName(data.structureTypeId);

        // The auto button is shown only for sheep fields and orchard fields.
        var canAutoAdd = data.structureTypeId == StructureID.Sheep_Field || data.structureTypeId == StructureID.Orchard_Field;
        autoBtn.gameObject.SetActive(canAutoAdd);

        var info = data.structureTypeId.ToInfo();
        switch (info.category) {
            case Structure.Category.Custom_Field: {
                // The farm-field text receives the structure name as both of its format arguments.
                // It is used for the sheep-field and cow-field categories only.
                description = ReusableData.FormatString(LocalizationManager.GetTranslation("EntityStructuresFarmFieldDesc"), data.structureTypeId.ToName(), data.structureTypeId.ToName());
                break;
            }
            default: {
                description = emptyStr;
                break;
            }
        }
        // Game-text parsing happens once here, so Refresh only assigns the finished string.
        description = description.ParseGameText();

        // Labels are filled before placement mode starts, so the panel opens already in edit mode
        // with valid text.
        Refresh();
        
        //start editing
        OnEditStructures();
        Open();
    }

    protected override void AddListeners() {
        building.structuresData.onStructuresChanged += StructuresDataOnonStructuresChanged;
        InputManager.onInputModeUpdated += InputManager_onInputModeUpdated;
    }

    protected override void RemoveListeners() {
        // Skips unsubscribing when no building, or no structure data, is set.
        if (building?.structuresData != null) {
            building.structuresData.onStructuresChanged -= StructuresDataOnonStructuresChanged;    
        }
        InputManager.onInputModeUpdated -= InputManager_onInputModeUpdated;
    }

    private void StructuresDataOnonStructuresChanged(){
        Refresh();    
    }

    private void InputManager_onInputModeUpdated(InputManager.InputMode mode, InputManager.InputMode prevMode) {
        // Entering placement mode refreshes the button label and the description. Any other mode
        // means placement ended; if this section is still showing, the info panel goes back to the
        // production section.
        if (mode == InputManager.InputMode.STRUCTURE) {
            Refresh();
        } else {
            //exited structure input mode
            if (GameUI.instance.entityInfoPanel2UI.currentSection == EntityInfo2PanelUI.Section.BUILDING_STRUCTURES) {
                //go back to info tab
                GameUI.instance.entityInfoPanel2UI.GoToSection(EntityInfo2PanelUI.Section.BUILDING_PRODUCTION);    
            }
        }
    }

    private void OnEditStructures() {
        InputManager.instance.SwitchInputMode(InputManager.InputMode.STRUCTURE);
        // If the first switch did not leave the state in STRUCTURE, it is tried once more. The
        // cast below needs an InputStructureState, because `as` yields null otherwise and the call
        // would throw.
        if (InputManager.instance.currentInputState.inputMode != InputManager.InputMode.STRUCTURE) {
            InputManager.instance.SwitchInputMode(InputManager.InputMode.STRUCTURE);
        }
        (InputManager.instance.currentInputState as InputStructureState).ChangeStructure(structureTypeId, building);
    }

    public override void Refresh() {
        var data = building.structuresData.GetInfo().structureAllowances[0];
        var isEditing = InputManager.instance.currentInputState.inputMode == InputManager.InputMode.STRUCTURE;
        var preparedStructures = building.structuresData.GetPreparedStructuresCount();
        
        // With no allowance the label shows only the prepared count. For example, 3 prepared of 5
        // allowed reads "3/5".
        if (data.amount > 0) {
            infoLbl.text = ReusableData.FormatString("{0}/{1}", preparedStructures, data.amount);
        } else {
            infoLbl.text = preparedStructures.ToString();
        }

        // The bar is scaled to the allowance: 3 of 5 with a 290 maximum gives a width of 174,
        // while the height is kept.
        progressImg.rectTransform.sizeDelta = new Vector2(data.amount > 0 ? (float)preparedStructures / data.amount * maxBarWidth : 0f, progressImg.rectTransform.sizeDelta.y);

        // The button reads "finish" while editing and "change" otherwise, matching the toggle in
        // ClickEditStructures.
        editButtonLbl.text = isEditing ? LocalizationManager.GetTranslation("EntityStructuresEditingFinish") : LocalizationManager.GetTranslation("EntityStructuresEditingChange");

        // Auto-add is disabled once the building has reached its structure limit.
        autoBtn.interactable = !building.structuresData.IsAtStructureLimit();

        descriptionLbl.text = isEditing ? description : emptyStr;
    }

    public override void Close() {
        // Input returns to SELECT while building is still set; building is cleared only after
        // base.Close.
        if (InputManager.instance.currentInputState.inputMode == InputManager.InputMode.STRUCTURE) {
            InputManager.instance.SwitchInputMode(InputManager.InputMode.SELECT);    
        }

        base.Close();
        building = null;
    }

    #region Buttons
    /// <summary>
    /// Toggles placement: leaves it when the panel is in structure mode, otherwise starts it again.
    /// </summary>
    public void ClickEditStructures() {
        if (InputManager.instance.currentInputState.inputMode == InputManager.InputMode.STRUCTURE) {
            InputManager.instance.SwitchInputMode(InputManager.InputMode.SELECT);
        } else {
            OnEditStructures();
        }
    }

    /// <summary>
    /// Places up to the remaining allowance, one search per structure, and each search starts from
    /// a building tile. The first failed search ends the loop, and whatever was found is still
    /// recorded. For example, with 6 allowed and 2 prepared there are up to 4 searches; if the
    /// third fails, the command carries 2 layers. When nothing remains, the command is recorded
    /// with an empty list.
    /// </summary>
    public void ClickAutoAddStructures() {
        var structureLayers = new List<FloorTileLayer>();
        var data = building.structuresData.GetInfo();
        var structureId = data.structureAllowances[0].structureTypeId;
        var totalStructures = data.structureAllowances[0].amount - building.structuresData.GetPreparedStructuresCount();
        FloorTileLayer resultLayer = null;
        // Coordinates already picked during this click, compared by FloorIntVector2IDComparer.
        // Passing them to each search keeps later picks off earlier ones.
        var reservedFromPlayer = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);

        switch (structureId) {
            case StructureID.Sheep_Field: {
                while (totalStructures-- > 0) {
                    resultLayer = null;

                    // Stays null for an owner without AI; an AI owner's reserved coordinates are
                    // excluded from the search.
                    HashSet<FloorIntVector2> excludedLayers = null;
                    if (building.ownerData.owner.ai != null) {
                        excludedLayers = building.ownerData.owner.ai.GetReservedCoords();
                    } 
                    
                    // The allowed terrain comes from the IsTerrainCategory requirement of the
                    // sheep field's first base offset. If that requirement is absent, the set is
                    // passed empty.
                    var allowedCategories = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance);
                    allowedCategories.Clear();
                    var structureInfo = StructureID.Sheep_Field.ToInfo();
                    var terrainCategory = structureInfo.baseOffsets[0].requirements.Find(_req => _req.type == Requirement.Type.IsTerrainCategory);
                    if (terrainCategory != null) {
                        foreach (var matchId in terrainCategory.matchIdHash) {
                            allowedCategories.Add((TerrainCategory)matchId);
                        }    
                    }
                    
                    
                    // Searches outward from the entry structure's main base layer with a range
                    // argument of 20. It sets resultLayer, or leaves it null when nothing fits.
                    FloorTileLayerPathfinder.CalculateNearestEmptySheepFieldLayer(
                        building.ownerData.owner,
                        building,
                        building.structuresData.entryStructure.occupierData.mainBaseLayer,
                        allowedCategories,
                        20, ref resultLayer, excludedLayers, reservedFromPlayer);
                    
                    if (resultLayer == null) {
                        break;
                    }   
                    // Reserves the chosen tile so the next iteration skips it.
                    reservedFromPlayer.Add(resultLayer.coord);
                    structureLayers.Add(resultLayer);
                }
                break;
            }
            case StructureID.Cow_Field: {
                while (totalStructures-- > 0) {
                    resultLayer = null;
 
                    HashSet<FloorIntVector2> excludedLayers = null;
                    if (building.ownerData.owner.ai != null) {
                        // The cow-field and orchard cases ask the AI for reserved coordinates by
                        // building type; the sheep case calls it without an argument.
                        excludedLayers = building.ownerData.owner.ai.GetReservedCoords(building.typeId);
                    }

                    FloorTileLayerPathfinder.CalculateNearestEmptyCowFieldLayer(
                        building.ownerData.owner,
                        building,
                        building.structuresData.entryStructure.occupierData.mainBaseLayer,
                        20, ref resultLayer, excludedLayers, reservedFromPlayer);

                    if (resultLayer == null) {
                        break;
                    }
                    reservedFromPlayer.Add(resultLayer.coord);
                    structureLayers.Add(resultLayer);
                }                
                break;
            }
            case StructureID.Orchard_Field: {
                // Orchards search from the building's main entrance layer with a range argument of
                // 30, rather than from the entry structure.
                var entryInfo = StructureID.Orchard_Field.ToInfo();
                var mainEntranceLayer = building.occupierData.GetMainEntranceLayer();
                while (totalStructures-- > 0)
                {
                    resultLayer = null;

                    HashSet<FloorIntVector2> excludedLayers = null;
                    if (building.ownerData.owner.ai != null)
                    {
                        excludedLayers = building.ownerData.owner.ai.GetReservedCoords(building.typeId);
                    }

                    FloorTileLayerPathfinder.TryBuildOrchardFieldClosestTo(
                        building.ownerData.owner,
                        building,
                        StructureID.Orchard_Field,
                        mainEntranceLayer,
                        30, ref resultLayer, excludedLayers, reservedFromPlayer);

                    if (resultLayer == null) {
                        break;
                    }
                    
                    // Every tile of the orchard's footprint is reserved, not just its origin. For
                    // example, offsets (0,0) and (1,0) at (5,5) reserve (5,5) and (6,5).
                    foreach (var baseOffset in entryInfo.baseOffsets) {
                        reservedFromPlayer.Add(resultLayer.coord + baseOffset.coord);
                    }
                    structureLayers.Add(resultLayer);
                }
                break;
            }
        }
        
        Debug.LogFormat("layers: {0}", structureLayers.PrintCoordList());
        // All found layers go out as one command, issued for the building's owner.
        Game.instance.RecordUserCommand(new CreateStructureUserCommand(building, structureId, 0, structureLayers), building.ownerData.owner);
    }
    #endregion
}
