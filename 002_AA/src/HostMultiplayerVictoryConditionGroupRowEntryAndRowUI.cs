/*
 * Pooled row widgets for editing victory condition groups while hosting. A group row draws one
 * entry row per condition in its group, with a separator row between neighbours, and it handles
 * the entry rows' edit and remove events. Removing the last condition raises the group's own
 * onRemove instead of redrawing. Edits and additions go through separate windows after the group
 * is recorded as ProjectRomeUser.me's current editing group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MiroRix.UI;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// Carries no members; DrawRows places one between each pair of entry rows.
/// </summary>
public class HostMultiplayerVictoryConditionGroupRowEntryAndRowUI : AssetPoolItem
{
}

public class HostMultiplayerVictoryConditionGroupRowEntryRowUI : AssetPoolItem
{
	public TMPro.TextMeshProUGUI titleTxt;
	public Image iconImg;
	public Button editBtn;
	public Button removeBtn;

     /// <summary>
     /// Set by Init and cleared in Deactivate, so a reused pooled row holds no old condition.
     /// </summary>
     public ScenarioVictoryConditionInfo victoryConditionInfo { get; private set; }

     // Callbacks
	public event Action<HostMultiplayerVictoryConditionGroupRowEntryRowUI> onEdit;
	public event Action<HostMultiplayerVictoryConditionGroupRowEntryRowUI> onRemove;

     public void Init(ScenarioVictoryConditionInfo victoryConditionInfo, bool shouldShowButtons)
     {
          this.victoryConditionInfo = victoryConditionInfo;
          iconImg.sprite = IconManager.instance.GetSpriteIcon(victoryConditionInfo.typeId);
		// Edit is hidden for conditions of type None even when buttons are shown; remove follows
		// shouldShowButtons alone.
		editBtn.gameObject.SetActive(shouldShowButtons && victoryConditionInfo.typeId != ScenarioVictoryID.None);
		removeBtn.gameObject.SetActive(shouldShowButtons);
		titleTxt.text = victoryConditionInfo.GetDescription();
     }

	public override void Deactivate ()
	{
		base.Deactivate ();
		victoryConditionInfo = null;
		// Dropping the subscribers keeps a reused pooled row from calling back into the group row
		// that drew it before.
		onEdit = null;
		onRemove = null;
	}

	// Callbacks
	public void ClickEdit()
	{
		if(onEdit != null)
			onEdit(this);
	}

	public void ClickRemove()
	{
		if(onRemove != null)
			onRemove(this);
	}
}

public class HostMultiplayerVictoryConditionGroupRowUI : AssetPoolItem
{
     public Transform rowHolderTfm;
     public GameObject buttonsGrp;
	public GameObject emptyMessageGrp;
	public GameObject removeBtn;
	public Button addVictoryConditionBtn;

	List<ScenarioVictoryConditionGroup> victoryConditionGroups;
	public ScenarioVictoryConditionGroup victoryConditionGroup { get; private set; }


     bool isTimeLimit;
     bool shouldShowButtons;
     /// <summary>
     /// Pooled rows currently drawn, kept so ClearRows can hand each one back to AssetPoolManager.
     /// </summary>
     List<HostMultiplayerVictoryConditionGroupRowEntryRowUI> entryRowUIs = new List<HostMultiplayerVictoryConditionGroupRowEntryRowUI>();
     List<HostMultiplayerVictoryConditionGroupRowEntryAndRowUI> entryAndRowUIs = new List<HostMultiplayerVictoryConditionGroupRowEntryAndRowUI>();

     // Callbacks
	public event Action<HostMultiplayerVictoryConditionGroupRowUI> onRemove;

     public void Init(List<ScenarioVictoryConditionGroup> victoryConditionGroups, ScenarioVictoryConditionGroup victoryConditionGroup, bool isTimeLimit, bool shouldShowButtons)
     {
          this.victoryConditionGroups = victoryConditionGroups;
          this.victoryConditionGroup = victoryConditionGroup;
          this.isTimeLimit = isTimeLimit;
          this.shouldShowButtons = shouldShowButtons;

          buttonsGrp.SetActive(shouldShowButtons);
		removeBtn.SetActive(shouldShowButtons);

          DrawRows();
     }

	public override void Deactivate ()
	{
		base.Deactivate ();
		ClearRows();

		victoryConditionGroups = null;
		victoryConditionGroup = null;
		onRemove = null;
	}

	void ClearRows()
	{
		// Entries
		int i = entryRowUIs.Count;
		// Walks from the last item to the first, then empties the list.
		while(i-- > 0)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<HostMultiplayerVictoryConditionGroupRowEntryRowUI>(entryRowUIs[i]);
		}
		entryRowUIs.Clear();

		// And/sep
		i = entryAndRowUIs.Count;
		while(i-- > 0)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<HostMultiplayerVictoryConditionGroupRowEntryAndRowUI>(entryAndRowUIs[i]);
		}
		entryAndRowUIs.Clear();
	}

     /// <summary>
     /// Rebuilds from scratch, clearing first so repeated calls never stack rows. For three
     /// conditions it draws three entry rows and two separators, and hides the add button.
     /// </summary>
     void DrawRows()
     {
          ClearRows();

		// Empty message
		emptyMessageGrp.SetActive(victoryConditionGroup.victoryConditionInfos.Count == 0);

          // Draw entries
          bool isFirst = true;
		foreach(var victoryConditionInfo in victoryConditionGroup.victoryConditionInfos)
          {
               // A separator goes before every entry except the first, giving n - 1 separators for
               // n entries.
               if(!isFirst)
               {
                    HostMultiplayerVictoryConditionGroupRowEntryAndRowUI rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerVictoryConditionGroupRowEntryAndRowUI>();
                    rowUI.Activate(rowHolderTfm);
                    entryAndRowUIs.Add(rowUI);
               }

			HostMultiplayerVictoryConditionGroupRowEntryRowUI entryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerVictoryConditionGroupRowEntryRowUI>();
			entryRowUI.Init(victoryConditionInfo, shouldShowButtons);
			entryRowUI.onEdit += RowUIOnonEdit;
			entryRowUI.onRemove += RowUIOnonRemove;
			entryRowUI.Activate(rowHolderTfm);
			entryRowUIs.Add(entryRowUI);
                 isFirst = false;
          }

          // Add button
		addVictoryConditionBtn.gameObject.SetActive(victoryConditionGroup.victoryConditionInfos.Count < 3);
     }

	// Callback
	void RowUIOnonEdit (HostMultiplayerVictoryConditionGroupRowEntryRowUI obj)
	{
		// Records the group being edited before opening the editor, which is handed only the
		// condition itself.
		ProjectRomeUser.me.currentEditingVictoryConditionGroup = victoryConditionGroup;
		WindowManager.instance.OpenWindow<EditVictoryConditionWindow>(new EditVictoryConditionWindowParams { scenarioVictoryConditionInfo = obj.victoryConditionInfo });
	}

	void RowUIOnonRemove (HostMultiplayerVictoryConditionGroupRowEntryRowUI obj)
	{
		victoryConditionGroup.victoryConditionInfos.Remove(obj.victoryConditionInfo);
		// The change is saved before the redraw or the group's removal.
		ProjectRomeUser.me.Save();

		// If there are no entries left, remove this row.
		if(victoryConditionGroup.victoryConditionInfos.Count == 0)
		{
			if(onRemove != null)
				onRemove(this);
		}
		else
		{
			DrawRows();
		}
	}

	public void ClickAdd()
	{
		ProjectRomeUser.me.currentEditingVictoryConditionGroup = victoryConditionGroup;
		WindowManager.instance.OpenWindow<CreateVictoryConditionWindow>(new CreateVictoryConditionWindowParams { isTimeLimit = isTimeLimit });
	}

	public void ClickRemove()
	{
		if(onRemove != null)
			onRemove(this);
	}
}

/// <summary>
/// Carries no members, like the separator row above.
/// </summary>
public class HostMultiplayerVictoryConditionGroupSepRowUI : AssetPoolItem
{
}
