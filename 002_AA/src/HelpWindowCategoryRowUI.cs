/*
 * Pooled toggle row for one help category that reports its category through onToggle when the row
 * is switched on.
 */
using System;
using TMPro;
using UnityEngine.UI;

public class HelpWindowCategoryRowUI : AssetPoolItem
{
    public Toggle mainTgl;
    public TextMeshProUGUI mainLbl;

    private HelpWindow.Category category;

    // The prefab's toggle reports its changes here.
    void Awake()
    {
        mainTgl.onValueChanged.AddListener(Toggle);
    }
    
    public void Init(HelpWindow.Category category, ToggleGroup toggleGrp)
    {
        mainTgl.group = toggleGrp;
        this.category = category;
        mainLbl.text = I2.Loc.LocalizationManager.GetTranslation("Help_{0}_Title".FormatString((int)category));
    }

    public event System.Action<HelpWindow.Category> onToggle;

    public override void Deactivate()
    {
        base.Deactivate();
        onToggle = null;
    }

    public void Toggle(bool isOn)
    {
        // Only a switch to on is reported, so turning a row off through its group triggers no
        // refresh.
        if (isOn == false)
        {
            return;
        }
        onToggle?.Invoke(category);
    }
}
