/*
 * A pooled list row for one scenario file. Init writes the title, with a bracketed prefix for the
 * three core types, and the file's timestamp. Click tells single from double clicks by timing and
 * raises onSelect or onDoubleClick with the file. ClickDelete removes the file through
 * ScenarioManager and plays the delete sound. Deactivate clears the listeners and the file before
 * the row goes back to the pool.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using System.IO;


public class ScenarioGameRowUI : AssetPoolItem
{
	public Button mainBtn;
	public TextMeshProUGUI titleLbl;
	public TextMeshProUGUI timestampLbl;

	[Header("audio")]
	[SoundGroup]
	public string saveGameButtonSFX;
    [SoundGroup]
    public string deleteGameButtonSFX;

	public event Action<ScenarioFile> onSelect;
	public event Action<ScenarioFile> onDoubleClick;

	public ScenarioFile scenarioGame { get; private set; }
	private float lastClick;


	public void Init( ScenarioFile scenarioFile)
	{
		scenarioGame = scenarioFile;
        switch(scenarioFile.type)
        {
            case ScenarioGame.Type.Core:
                // The title is the file name without folder or extension; "maps/Alpha.x" becomes
                // "[CORE] Alpha".
                titleLbl.text = "[CORE] " + Path.GetFileNameWithoutExtension(scenarioFile.filename);
                break;
            case ScenarioGame.Type.Core_DLC1:
                titleLbl.text = "[CORE DLC1] " + Path.GetFileNameWithoutExtension(scenarioFile.filename);
                break;
            case ScenarioGame.Type.Core_Multiplayer_Coop1:
                titleLbl.text = "[CORE MP] " + Path.GetFileNameWithoutExtension(scenarioFile.filename);
                break;
            default:
                titleLbl.text =  Path.GetFileNameWithoutExtension(scenarioFile.filename);
                break;
        }

        timestampLbl.text = scenarioFile.timestamp.ToString();
    }

    public override void Deactivate()
    {
        // Cleared so a reused row does not call the previous owner's handlers.
        onSelect = null;
        onDoubleClick = null;
        scenarioGame = null;

        base.Deactivate();
    }

	private void DoClick()
	{
		// A click less than 0.3 s after the previous one counts as a double click. lastClick
		// updates on every click, so three fast clicks raise select, then double, then double.
		if(Time.time - lastClick < 0.3f)
		{
			if(onDoubleClick != null)
			{
				onDoubleClick(scenarioGame);
			}
		}
		else
		{
			if(onSelect != null)
			{
				onSelect(scenarioGame);
			}
		}

		lastClick = Time.time;
	}

	private void DoDelete()
	{
        ResourceSingleton<ScenarioManager>.Instance.DeleteScenario(scenarioGame);
        MasterAudio.PlaySoundAndForget(deleteGameButtonSFX);
    }

	public void Click()
	{
		DoClick();
	}

	public void ClickDelete()
	{
		DoDelete();
	}


}
