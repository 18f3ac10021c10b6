/*
 * Edits the target amount of an existing cash balance victory condition in place. The up and down
 * buttons change targetAmount on the object given to Init, and every change redraws the amount
 * label. Because that object is changed directly, any list holding the same instance sees the new
 * value before any confirm.
 */
using MiroRix;
using System;
using System.Collections.Generic;
using TMPro;

public class EditVictoryCashMoneyBalanceConditionRowUI : EditVictoryConditionRowUI
{
    public TextMeshProUGUI amountLbl;

    ScenarioVictoryCashMoneyBalanceInfo cashMoneyBalanceInfo;
    List<ScenarioVictoryConditionInfo> victoryConditionInfos;

    public event Action<ScenarioVictoryConditionInfo> onSelect;

    public void Init(List<ScenarioVictoryConditionInfo> victoryConditionInfos, ScenarioVictoryCashMoneyBalanceInfo cashMoneyBalanceInfo)
    {
        this.victoryConditionInfos = victoryConditionInfos;
        this.cashMoneyBalanceInfo = cashMoneyBalanceInfo;

        RefreshDetails();
    }

    public override void Deactivate()
    {
        onSelect = null;
        cashMoneyBalanceInfo = null;
        base.Deactivate();
    }

    private void RefreshDetails()
    {
        amountLbl.text = cashMoneyBalanceInfo.targetAmount.ToString();

        RefreshActive();
    }

    void RefreshActive()
    {
        bool isActive = !victoryConditionInfos.Exists(_cond => _cond.typeId == ScenarioVictoryID.Cash_Money_Balance);
    }

    void ChangeAmount(int amountDir)
    {
        // Each press steps by 100, or by 1000 while either Shift key is held.
        int incrementAmount = 100;

        if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftShift)
               || UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightShift))
        {
            incrementAmount = 1000;
        }

        cashMoneyBalanceInfo.targetAmount += incrementAmount * amountDir;

        // The target is clamped at zero: from 300, a down press with Shift held gives -700, which
        // becomes 0.
        if (cashMoneyBalanceInfo.targetAmount < 0)
        {
            cashMoneyBalanceInfo.targetAmount = 0;
        }

        RefreshDetails();
    }

    public void ClickChangeAmountUp()
    {
        ChangeAmount(1);
    }

    public void ClickChangeAmountDown()
    {
        ChangeAmount(-1);
    }
}
