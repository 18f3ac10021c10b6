/*
 * One editable row in the detail-weighting list, reused through the asset pool. Init fills its
 * dropdown from every DetailType value, selects the weighting's type, and sets the slider with
 * isPresetting raised so the preset value is not written back. Later edits write straight into the
 * ScenarioDetailWeighting object it holds, and remove asks the paint state to drop that type.
 */
using System.Collections.Generic;
using MiroRix;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioDetailPanelWeightingRowUI : AssetPoolItem
{
    public Dropdown detailTypeDrp;
    public Slider weightSld;

    ScenarioDetailWeighting weighting;

    List<FloorTileLayer.DetailType> detailTypes;

    bool isPresetting;

    public void Init(ScenarioDetailWeighting weighting)
    {
        this.weighting = weighting;

        this.detailTypes = EnumUtil.GetValueList<FloorTileLayer.DetailType>();

        this.detailTypeDrp.ClearOptions();
        for (var i = 0; i < this.detailTypes.Count; i++)
        {
            this.detailTypeDrp.options.Add(new Dropdown.OptionData(this.detailTypes[i].ToString()));
        }
        this.detailTypeDrp.value = this.detailTypes.IndexOf(weighting.detailType);
        this.detailTypeDrp.RefreshShownValue();

        this.isPresetting = true;
        this.weightSld.value = weighting.weight;
        this.isPresetting = false;
    }

    public override void Deactivate()
    {
        // Dropping the reference before the pool reclaims the row means a reused row only touches
        // the weighting its next Init gives it.
        this.weighting = null;

        base.Deactivate();
    }

    public void OnSelectDetailType(int value)
    {
        this.weighting.detailType = this.detailTypes[value];
    }
    public void OnChangeWeight(float val)
    {
        if(!this.isPresetting)
        {
            // The cast truncates, so a slider value of 2.7 stores 2.
            this.weighting.weight = (int)val;
        }
    }

    public void ClickRemove()
    {
        (InputManager.instance.currentInputState as InputGodPaintDetailState).RemoveWeighting(this.weighting.detailType);
    }
}
