/*
 * Lists the objectives of the current tutorial segment as pooled rows under rowHolder. While the
 * panel is enabled it listens for "tutorialSegmentAdvanced" and redraws for the new segment. It
 * keeps its own list of rows, so ClearRows returns exactly those rows to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioTaskListPanelUI : BaseMonoBehaviour
{
    [Header("Header")]
    public Transform rowHolder;

    List<TutorialDialoguePanelGameObjectiveRowUI> objectiveRows = new List<TutorialDialoguePanelGameObjectiveRowUI>();

    public void UnInitGame()
    {
        ClearRows();
    }
    void OnEnable()
    {
        GameEventAggregator.Listen<TutorialSegment, TutorialSegment>(this, "tutorialSegmentAdvanced", OnTutorialAdvanced);
    }
    void OnDisable()
    {
        GameEventAggregator.StopListening(this, "tutorialSegmentAdvanced");

    }
    void OnTutorialAdvanced(TutorialSegment prevSegment, TutorialSegment newSegment)
    {
        // An advance with no previous segment is ignored, so that first segment's objectives
        // appear only if DrawObjectives is called directly.
        if (prevSegment == null)
        {
            return;
        }

        DrawObjectives(newSegment);
    }
    void ClearRows()
    {
        int i = objectiveRows.Count;
        // Walks from the last row to the first, returning each row to the pool, then empties the
        // list.
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem<TutorialDialoguePanelGameObjectiveRowUI>(objectiveRows[i]);
        }
        objectiveRows.Clear();
    }
    public void DrawObjectives(TutorialSegment currentSegment)
    {
        ClearRows();

        // rowHolder is shown whenever the segment has any objectives, even if every objective is
        // then skipped below.
        rowHolder.gameObject.SetActive(currentSegment.objectives.Count > 0);

        foreach (GameObjective gameObjective in currentSegment.objectives)
        {
            // Objectives whose dialogueId is _Empty get no row.
            if (gameObjective.dialogueId != TutorialDialogueID._Empty)
            {
                TutorialDialoguePanelGameObjectiveRowUI rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<TutorialDialoguePanelGameObjectiveRowUI>();
                rowUI.Init(gameObjective);
                rowUI.Activate(rowHolder);
                objectiveRows.Add(rowUI);
            }
        }
    }
}
