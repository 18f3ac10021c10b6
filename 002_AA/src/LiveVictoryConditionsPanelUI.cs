/*
 * Builds one row per win condition of the current match from Game.instance.victoryData. Each
 * condition's typeId picks a pooled row type. The row is initialised with its typed info, parented
 * under victoryConditionGroupRowHolderTfm, and kept in the list for that type. Every redraw first
 * returns all kept rows to the AssetPoolManager, so the five lists hold exactly the rows currently
 * drawn. InitGame and Open both redraw, and the other lifecycle hooks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LiveVictoryConditionsPanelUI : BaseMonoBehaviour {
  #region attributes + fields
  // components
  public Transform victoryConditionGroupRowHolderTfm;
  #endregion

  #region general
  public void InitGame() {
    DrawRows();
  }

  public void UnInitGame() {
  }

  private void Open() {
    DrawRows();
  }

  private void Close() {
  }

  /// <summary>
  /// Returns every drawn row to the pool and empties the lists, using the same countdown for each
  /// list. For a list of 3 rows, curIndex-- &gt; 0 visits indices 2, 1 and 0, then stops. Clearing
  /// each list afterwards drops its references to items the pool now holds, so the next clear does
  /// not reset the same items again.
  /// </summary>
  private void ClearRows() {
    // Cash + Money Balance rows
    int curIndex = cashMoneyBalanceRowUIs.Count;
    while (curIndex-- > 0) {
      ResourceSingleton<AssetPoolManager>.Instance.ResetItem(cashMoneyBalanceRowUIs[curIndex]);
    }
    cashMoneyBalanceRowUIs.Clear();

    // Construct Buildings rows
    curIndex = constructBuildingsRowUIs.Count;
    while (curIndex-- > 0) {
      ResourceSingleton<AssetPoolManager>.Instance.ResetItem(constructBuildingsRowUIs[curIndex]);
    }
    constructBuildingsRowUIs.Clear();

    // Dominations rows
    curIndex = dominationRowUIs.Count;
    while (curIndex-- > 0) {
      ResourceSingleton<AssetPoolManager>.Instance.ResetItem(dominationRowUIs[curIndex]);
    }
    dominationRowUIs.Clear();

    // Most Cash Money rows
    curIndex = mostCashMoneyRowUIs.Count;
    while (curIndex-- > 0) {
      ResourceSingleton<AssetPoolManager>.Instance.ResetItem(mostCashMoneyRowUIs[curIndex]);
    }
    mostCashMoneyRowUIs.Clear();

    // Most Victory Points
    curIndex = mostVictoryPointsRowUIs.Count;
    while (curIndex-- > 0) {
      ResourceSingleton<AssetPoolManager>.Instance.ResetItem(mostVictoryPointsRowUIs[curIndex]);
    }
    mostVictoryPointsRowUIs.Clear();
  }

  /// <summary>
  /// Can be called repeatedly, because clearing first keeps each call from stacking duplicate rows
  /// on top of the previous ones.
  /// </summary>
  public void DrawRows() {
    // clear first
    ClearRows();

    // construct the rows
    if (Game.instance.victoryData.victoryConditionGroups != null) {
      foreach (ScenarioVictoryConditionGroup victoryConditionGroup in Game.instance.victoryData.victoryConditionGroups) {
        foreach (ScenarioVictoryConditionInfo victoryConditionInfo in victoryConditionGroup.victoryConditionInfos) {
          // A typeId with no case here produces no row. Each case casts the info to the subclass
          // that matches its row type.
          switch (victoryConditionInfo.typeId) {
            case ScenarioVictoryID.Domination:
              var dominationRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryDominationRowUI>();
              dominationRowUI.Init(victoryConditionInfo as ScenarioVictoryDominationInfo);
              dominationRowUI.Activate(victoryConditionGroupRowHolderTfm, true);
              dominationRowUIs.Add(dominationRowUI);
              break;

            case ScenarioVictoryID.Cash_Money_Balance:
              var cashMoneyBalanceRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryCashMoneyBalanceRowUI>();
              cashMoneyBalanceRowUI.Init(victoryConditionInfo as ScenarioVictoryCashMoneyBalanceInfo);
              cashMoneyBalanceRowUI.Activate(victoryConditionGroupRowHolderTfm, true);
              cashMoneyBalanceRowUIs.Add(cashMoneyBalanceRowUI);
              break;

            case ScenarioVictoryID.Construct_Building:
              var constructBuildingsRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryConstructBuildingsRowUI>();
              constructBuildingsRowUI.Init(victoryConditionInfo as ScenarioVictoryConstructBuildingsInfo);
              constructBuildingsRowUI.Activate(victoryConditionGroupRowHolderTfm, true);
              constructBuildingsRowUIs.Add(constructBuildingsRowUI);
              break;

            case ScenarioVictoryID.Most_Cash_Money:
              var mostCashMoneyRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostCashMoneyRowUI>();
              // isFinalResult: false is passed to both ranking rows, so they are set up as an
              // in-match standing rather than an end-of-match result.
              mostCashMoneyRowUI.Init(victoryConditionInfo as ScenarioVictoryMostCashMoneyInfo, isFull: false);
              mostCashMoneyRowUI.Activate(victoryConditionGroupRowHolderTfm, true);
              mostCashMoneyRowUIs.Add(mostCashMoneyRowUI);
              break;

            case ScenarioVictoryID.Most_Victory_Points:
              var matchMostVictoryPointsgRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostVictoryPointsRowUI>();
              matchMostVictoryPointsgRowUI.Init(victoryConditionInfo as ScenarioVictoryMostVictoryPointsInfo, isFull: false);
              matchMostVictoryPointsgRowUI.Activate(victoryConditionGroupRowHolderTfm, true);
              mostVictoryPointsRowUIs.Add(matchMostVictoryPointsgRowUI);
              break;
          }
        }
      }
    }
  }
  #endregion

  #region data fields
  /// <summary>
  /// These hold the rows drawn by the last DrawRows, one list per concrete row type. ClearRows
  /// empties all five.
  /// </summary>
  private List<GameScenarioVictoryCashMoneyBalanceRowUI> cashMoneyBalanceRowUIs = new List<GameScenarioVictoryCashMoneyBalanceRowUI>();

  private List<GameScenarioVictoryConstructBuildingsRowUI> constructBuildingsRowUIs = new List<GameScenarioVictoryConstructBuildingsRowUI>();

  private List<GameScenarioVictoryDominationRowUI> dominationRowUIs = new List<GameScenarioVictoryDominationRowUI>();

  private List<GameScenarioVictoryMostCashMoneyRowUI> mostCashMoneyRowUIs = new List<GameScenarioVictoryMostCashMoneyRowUI>();

  private List<GameScenarioVictoryMostVictoryPointsRowUI> mostVictoryPointsRowUIs = new List<GameScenarioVictoryMostVictoryPointsRowUI>();
  #endregion
}
