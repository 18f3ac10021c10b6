/*
 * Base row for choosing a victory condition to add. Subclasses call SetAddActive to show either
 * the add button or its disabled counterpart and to grey the title, icon and description. They
 * override GenVictoryCondition to create their condition. ClickAdd runs GenVictoryCondition first
 * and then raises onAdd with the result. ClickConfirm raises onConfirm with whatever condition the
 * row currently holds.
 */
using System;
using MiroRix;
using MiroRix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreateVictoryConditionRowUI : AssetPoolItem
{
    public enum InfoButtonType
    {
        Add = 0,
        Confirm = 1
    }

    public TextMeshProUGUI titleLbl;
    public Image titleIconImg;
    public TextMeshProUGUI descLbl;
    public GameObject selectButtonGrp;
    public GameObject disabledAddButtonGrp;

    public event Action<ScenarioVictoryConditionInfo> onAdd;
    public event Action<ScenarioVictoryConditionInfo> onConfirm;

    protected ScenarioVictoryConditionInfo scenarioVictoryConditionInfo;

    /// <summary>
    /// Grey applied to the title, icon and description when adding is not available.
    /// </summary>
    readonly Color disabledCol = new Color(0.65f, 0.65f, 0.65f);

    public override void Deactivate()
    {
        onAdd = null;
        onConfirm = null;
        scenarioVictoryConditionInfo = null;
        base.Deactivate();
    }

    protected void SetAddActive(bool isActive)
    {
        selectButtonGrp.SetActive(isActive);
        disabledAddButtonGrp.SetActive(!isActive);

        SetTitleActive(isActive);
    }

    protected void SetTitleActive(bool isActive)
    {
        titleLbl.color = isActive ? Color.white : disabledCol;
        titleIconImg.color = isActive ? Color.white : disabledCol;
        descLbl.color = isActive ? Color.white : disabledCol;
    }

    /// <summary>
    /// Hides both the add button and its disabled counterpart, leaving the title colours as they
    /// were.
    /// </summary>
    protected void TurnMainButtonsOff()
    {
        selectButtonGrp.SetActive(false);
        disabledAddButtonGrp.SetActive(false);
    }

    /// <summary>
    /// Empty in the base, so ClickAdd on a row that does not override it passes whatever
    /// scenarioVictoryConditionInfo already holds, possibly null.
    /// </summary>
    protected virtual void GenVictoryCondition()
    { }

    void DoAdd()
    {
        GenVictoryCondition();

        onAdd?.Invoke(scenarioVictoryConditionInfo);
    }

    void DoConfirm()
    {
        onConfirm?.Invoke(scenarioVictoryConditionInfo);
    }

    public void ClickAdd()
    {
        DoAdd();
    }

    public void ClickConfirm()
    {
        DoConfirm();
    }
}
