/*
 * Shows a badge for a scenario's type. Init records the type and activates each image only when
 * its test matches; the tests are disjoint, so at most one image is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapTypeIconUI : BaseMonoBehaviour
{
	public Image coreImg;
	public Image coreDLCImg;
    public Image workshopImg;
    public Image localImg;
    public Image frontierImg;
    public Image challengeImg;
    public Image sandboxImg;
    public Image randomImg;

    public ScenarioGame.Type scenarioGameType { get; private set; }

    public void Init(ScenarioGame.Type scenarioGameType)
	{
		this.scenarioGameType = scenarioGameType;
		// Core and Core_Multiplayer_Coop1 share this image, while Core_DLC1 and Core_Multiplayer
		// share the DLC image. A type that matches none of the tests leaves every image hidden.
		coreImg.gameObject.SetActive(scenarioGameType == ScenarioGame.Type.Core || scenarioGameType == ScenarioGame.Type.Core_Multiplayer_Coop1);
		coreDLCImg.gameObject.SetActive(scenarioGameType == ScenarioGame.Type.Core_DLC1 || scenarioGameType == ScenarioGame.Type.Core_Multiplayer);
		workshopImg.gameObject.SetActive(scenarioGameType == ScenarioGame.Type.Workshop);
		localImg.gameObject.SetActive(scenarioGameType == ScenarioGame.Type.User);
		frontierImg.gameObject.SetActive(scenarioGameType == ScenarioGame.Type.Frontier);
		challengeImg.gameObject.SetActive(scenarioGameType == ScenarioGame.Type.Challenge);
		sandboxImg.gameObject.SetActive(scenarioGameType == ScenarioGame.Type.Sandbox);
		randomImg.gameObject.SetActive(scenarioGameType == ScenarioGame.Type.Random);
	}
}
