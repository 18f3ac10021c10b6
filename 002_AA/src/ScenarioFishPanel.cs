/*
 * Water-content type picker for the current InputGodPaintWaterContentState. Activate fills the
 * dropdown from the codex's water contents in list order. The static type-changed event moves the
 * dropdown with isExternalSet raised so the change is not sent back, and a user pick sends that
 * entry's typeId to the state.
 */
using System.Collections.Generic;
using MiroRix;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioFishPanel : DraggablePanel
{
    public Dropdown typeDrp;

    List<WaterContentInfo> fishInfos;

    bool isExternalSet;

    public void Activate()
    {
        this.fishInfos = Game.instance.codex.GetWaterContents();

        this.typeDrp.ClearOptions();
        for (var i = 0; i < this.fishInfos.Count; i++)
        {
            this.typeDrp.options.Add(new Dropdown.OptionData(this.fishInfos[i].GetName()));
        }

        this.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        InputGodPaintWaterContentState.onTypeChanged += this.InputGodPaintStateOnTypeChanged;

    }

    void OnDisable()
    {
        InputGodPaintWaterContentState.onTypeChanged -= this.InputGodPaintStateOnTypeChanged;

    }

    private void InputGodPaintStateOnTypeChanged(WaterContentID waterContentTypeID)
    {
        this.isExternalSet = true;
        // Uses the enum value as the dropdown index, so the two line up only when the codex list
        // follows WaterContentID order from 0.
        this.typeDrp.value = (int)waterContentTypeID;
        this.isExternalSet = false;
    }

    public void OnTypeChanged(int value)
    {
        if (!this.isExternalSet)
        {
            (InputManager.instance.currentInputState as InputGodPaintWaterContentState).ChangeWaterContent(this.fishInfos[value].typeId);
        }
    }
}
