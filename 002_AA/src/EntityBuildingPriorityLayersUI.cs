using I2.Loc;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// A tree planter's planting tiles in the info panel, set as a farm's fields are: the edit button
/// toggles the priority-layer input mode for the building, its label reading finish while editing
/// and change otherwise. Shown only for a tree planter; closing it leaves the mode.
/// </summary>
public class EntityBuildingPriorityLayersUI : EntitySubInfoUI
{
    public Button editBtn;
    public TextMeshProUGUI editButtonLbl;

    private Building building;

    public void Init(Entity entity)
    {
        Close();
        building = entity as Building;
        if (building != null && building.typeId.IsTreePlanter())
        {
            Refresh();
            Open();
        }
    }

    /// <summary>
    /// The label follows the mode, whichever way the mode was left (button, Escape, right click).
    /// </summary>
    void Update()
    {
        Refresh();
    }

    private bool IsEditing()
    {
        return InputManager.instance.currentInputState.inputMode == InputManager.InputMode.PRIORITY_LAYERS;
    }

    public override void Refresh()
    {
        editButtonLbl.text = IsEditing() ? LocalizationManager.GetTranslation("EntityStructuresEditingFinish") : LocalizationManager.GetTranslation("EntityStructuresEditingChange");
    }

    public override void Close()
    {
        if (IsEditing())
        {
            InputManager.instance.SwitchInputMode(InputManager.InputMode.SELECT);
        }
        base.Close();
        building = null;
    }

    /// <summary>
    /// Toggles marking: leaves it when in the priority-layer mode, otherwise starts it for this building.
    /// </summary>
    public void ClickEdit()
    {
        if (IsEditing())
        {
            InputManager.instance.SwitchInputMode(InputManager.InputMode.SELECT);
        }
        else
        {
            InputManager.instance.SwitchInputMode(InputManager.InputMode.PRIORITY_LAYERS);
            (InputManager.instance.currentInputState as InputPriorityLayersState).ChangeBuilding(building);
        }
    }
}
