/*
 * Lists save games in pages and writes a new or overwritten save by handing the name to the saving
 * window. Rows are drawn 50 at a time, with more when the scroll view nears its bottom, and rows
 * without cached details are queued so their metadata loads one per frame. Save-manager change
 * events either remove the matching row or draw the list again, and a name that matches an existing
 * save asks for confirmation first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SaveGameWindow : ProjectRomeWindow {

	public GameObject backgroundBlurGrp;
	public Transform contents;
	public TMP_InputField nameIpt;
	public GameObject emptyGrp;

	List<SaveGameRowUI> rows = new List<SaveGameRowUI>();
	Queue<SaveGameRowUI> queuedMetaRows = new Queue<SaveGameRowUI>();
	/// <summary>
	/// Starts at -1 so the first draw takes the file count; later draws keep it until the whole list
	/// changes, and deletions decrement it, so the page limit tracks removed rows.
	/// </summary>
	int totalCount = -1;
	const int DRAW_INTERVAL = 50;
	Coroutine metaCo;

	#region Singleton events

	protected override void Enable() {
		base.Enable();
		ResourceSingleton<SaveGameManager>.Instance.onSaveGamesChanged += SaveGame_onSaveGamesChanged;
	}

	protected override void Disable() {
		base.Disable();
		ResourceSingleton<SaveGameManager>.Instance.onSaveGamesChanged -= SaveGame_onSaveGamesChanged;
	}

	void SaveGame_onSaveGamesChanged(string filename) {
		// A null filename means the whole list changed, so the rows are drawn again from the start.
		if (filename == null) {
			ClearRows();
			totalCount = -1;
			DrawSaveGames();
			return;
		}
		
		for (int x = rows.Count - 1; x >= 0; x--) {
			SaveGameRowUI row = rows[x];
			if (string.Equals(row.saveGameFile.filename, filename)) {
				ResourceSingleton<AssetPoolManager>.Instance.ResetItem(row);
				rows.RemoveAt(x);
				totalCount--;
				emptyGrp.SetActive(totalCount == 0);
				return;
			}
		}
	}

	#endregion
	
	#region Logic

	void DoClose() {
		WindowManager.instance.OpenWindow<GameMenuWindow>();
	}

	void DoSave() {
		// An empty name is ignored; whitespace-only names still pass through to DoSave.
		if (nameIpt.text.Length == 0) {
			return;
		}

		DoSave(nameIpt.text);
	}

	void DoSave(string saveName) {
		// Names compare case-insensitively without extension, so typing Colony matches an existing
		// colony file and prompts before overwriting.
		SaveGameFile existingSaveGame = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameFiles().Find(_saveGame => Path.GetFileNameWithoutExtension(_saveGame.filename).ToLower() == saveName.ToLower());
		if (existingSaveGame != null) {
			WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams() {
				message = LocalizationManager.GetTranslation("OverwriteConfirm").FormatString(saveName),
				yesAction = () => {
					WriteSave(saveName);
				}
			});
		}
		else {
			WriteSave(saveName);
		}
	}

	void WriteSave(string saveName) {
		WindowManager.instance.OpenWindow<SavingGameWindow>(new SavingGameWindowParams() {saveName = saveName});
	}

	#endregion
	
	#region Draw

	void ClearRows() {
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<SaveGameRowUI>();
		rows.Clear();
		queuedMetaRows.Clear();
	}

	void DrawSaveGames() {
		List<SaveGameFile> list = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameFiles();
		if (totalCount == -1) {
			totalCount = list.Count;
		}

		emptyGrp.SetActive(totalCount == 0);
		
		int startCount = rows.Count;
		// Example: with 120 saves, the first call draws rows 0 to 49, the next 50 to 99 and the
		// third 100 to 119, since drawCount is capped by the rows left.
		int drawCount = Mathf.Min(DRAW_INTERVAL, totalCount - rows.Count);
		for (int x = startCount; x < startCount + drawCount; x++) {
			SaveGameFile saveFile = list[x];
			SaveGameRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<SaveGameRowUI>();
			bool cached = row.Init(SaveGameRowUI.Mode.Save, saveFile, true, x);
			row.onSelect += Row_onSelect;
			row.onClickAction += RowOnClickAction;
			row.onDoubleClick += RowOnClickAction;
			row.Activate(contents);
			rows.Add(row);
			
			// Init returning false means the row lacks cached details, so its metadata is loaded
			// later by ProcessMetasCo.
			if (!cached) {
				queuedMetaRows.Enqueue(row);
			}
		}

		if (metaCo != null) {
			CoreManager.instance.StopCoroutine(metaCo);
		}
		metaCo = CoreManager.instance.StartCoroutine(ProcessMetasCo());
	}

	void DrawMoreSaves() {
		if (rows.Count < totalCount) {
			DrawSaveGames();
		}
	}

	#endregion

	void Row_onSelect(SaveGameFile saveGameFile) {
		nameIpt.text = Path.GetFileNameWithoutExtension(saveGameFile.filename);
	}
	
	void RowOnClickAction(SaveGameFile saveGameFile) {
		DoSave(Path.GetFileNameWithoutExtension(saveGameFile.filename));
	}

	#region Meta

	IEnumerator ProcessMetasCo() {
		while (queuedMetaRows.Count > 0) {
			SaveGameRowUI row = queuedMetaRows.Dequeue();
			row.LoadMeta();
			yield return null;
		}
	}

	#endregion

	#region UI Overrides

	protected override IEnumerator ProcessOpen(WindowParams parameters) {
		// Blurs the background only during gameplay.
		backgroundBlurGrp.SetActive(CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY);
		DrawSaveGames();
		
		return base.ProcessOpen(parameters);
	}

	protected override IEnumerator ProcessClose() {
		if (metaCo != null) {
			CoreManager.instance.StopCoroutine(metaCo);
			metaCo = null;
		}
		
		return base.ProcessClose();
	}

	public override void FinaliseDestroy() {
		ClearRows();
		
		base.FinaliseDestroy();
	}

	protected override void OnRightClick() {
		DoClose();
	}

	#endregion
	
	#region Mono

	protected override void Update () {
		base.Update();

		if (!isEnabled) {
			return;
		}
		
		if (WindowManager.instance.GetCurrentWindow() != this) {
			return;
		}

		// only listen for input if on top window
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {		// enter or numpad enter
			DoSave();
		}
	}
	#endregion
	
	#region UI Callbacks

	public void ClickClose() {
		DoClose();
	}

	public void ClickSave() {
		DoSave();
	}
	
	void ScrollValChanged(Vector2 val) {
		// A vertical value below 0.02 means the list is scrolled almost to the bottom, which loads
		// the next page.
		if (val.y < 0.02f) {
			DrawMoreSaves();
		}
	}

	public void OnScrollValChanged(Vector2 val) {
		ScrollValChanged(val);
	}
	#endregion
	
}
