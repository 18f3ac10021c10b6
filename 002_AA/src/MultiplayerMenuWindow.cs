/*
 * Multiplayer menu that opens free play or the co-op campaign, which is the scenario window in
 * MPCoop1 mode. Right-click and the close button both return to the main menu.
 */
using MiroRix.UI;
using UnityEngine;


public class MultiplayerMenuWindow : ProjectRomeWindow
{
	protected override void Enable()
	{
		base.Enable();
		// Subscribed only while enabled. The handler is also called once during opening with the
		// current DevTools state.
		DevTools.onToggled += DevTools_onToggled;
	}

	protected override void Disable()
	{
		base.Disable();
		DevTools.onToggled -= DevTools_onToggled;
	}

	void DevTools_onToggled(bool isOn)
	{
	}

	protected override System.Collections.IEnumerator ProcessOpen(MiroRix.UI.WindowParams parameters)
	{
		DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);
		return base.ProcessOpen(parameters);
	}

	protected override void OnRightClick()
	{
		DoClose();
	}

	private void DoClose()
	{
		WindowManager.instance.OpenWindow<MainMenuWindow>();
	}

	public void ClickFreePlay()
	{
		WindowManager.instance.OpenWindow<PlayMultiplayerWindow>();
	}

	public void ClickCoopCampaign()
	{
		WindowManager.instance.OpenWindow<PlayScenario3Window>(new PlayScenario3Window.PlayScenario3WindowParams(){mode = PlayScenario3Window.Mode.MPCoop1});
	}

	public void ClickClose()
	{
		DoClose();
	}

}
