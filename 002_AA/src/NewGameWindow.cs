/*
 * Entry menu for a new game. Core and user scenarios open the same PlayScenarioWindow with a
 * different type, and random maps go to NewRandomGameWindow.
 */
using MiroRix.UI;
using TMPro;
using UnityEngine;

public class NewGameWindow : ProjectRomeWindow
{
	public TextMeshProUGUI mainScenariosLbl;
	public TextMeshProUGUI myScenariosLbl;

	protected override System.Collections.IEnumerator ProcessOpen(MiroRix.UI.WindowParams parameters)
	{
		// Both labels are reset every time the window opens.
		mainScenariosLbl.text = "Main Scenarios";
		myScenariosLbl.text = "My Scenarios";

		return base.ProcessOpen(parameters);
	}

	private void DoClose()
	{
		WindowManager.instance.OpenWindow<MainMenuWindow>();
	}

	protected override void OnRightClick()
	{
		DoClose();
	}

	public void ClickClose()
	{
		DoClose();
	}


	public void ClickCoreScenarios()
	{
		WindowManager.instance.OpenWindow<PlayScenarioWindow>(new PlayScenarioWindowParams()
		{
			type = ScenarioGame.Type.Core,
		});
	}

	public void ClickUserScenarios()
	{
		WindowManager.instance.OpenWindow<PlayScenarioWindow>(new PlayScenarioWindowParams()
		{
			type = ScenarioGame.Type.User,
		});
	}

	public void ClickRandom()
	{
		WindowManager.instance.OpenWindow<NewRandomGameWindow>();
	}

}
