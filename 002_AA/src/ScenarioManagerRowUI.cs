/*
 * A pooled row in the scenario manager list, bound to a ScenarioGame. Init and UpdateScenarioGame
 * store the game and call Refresh. Refresh fills in the title, thumbnail, file name, timestamp,
 * Workshop status, player or team description, and the change icons. Turning the row's toggle on
 * raises onSelect. Deactivate clears the listeners, the game and the toggle for reuse.
 */
using System;
using System.Text;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class ScenarioManagerRowUI : AssetPoolItem
{
	public RawImage thumbnailImg;
	public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI scenarioIdLbl;
    public TextMeshProUGUI filenameLbl;
	public TextMeshProUGUI timestampLbl;
    public TextMeshProUGUI publishedLbl;
    public TextMeshProUGUI playerCountLbl;
    public GameObject combatIconImg;

    public GameObject unpublishedChangedIcon;
    public GameObject publishedNoChangesIcon;
    public GameObject publishedGrp;

    [Header("audio")]
	[SoundGroup]
	public string saveGameButtonSFX;
	[SoundGroup]
	public string deleteGameButtonSFX;

    public Toggle toggle;

	public event Action<ScenarioGame> onSelect;
	public event Action<ScenarioGame> onDoubleClick;

	public ScenarioGame scenarioGame { get; private set; }

	private float lastClick;
	private int index;

	public void Init(int index, ScenarioGame scenarioGame)
	{
		this.scenarioGame = scenarioGame;
		this.index = index;

		Refresh();
	}

	public void UpdateScenarioGame(ScenarioGame scenarioGame)
	{
        this.scenarioGame = scenarioGame;

        Refresh();
    }

	public void Refresh()
	{
        // Core scenarios take their title from the lexicon by scenario ID and show that ID in
        // brackets; all others use their own title and hide the ID label.
        if (scenarioGame.type.IsCore())
        {
            titleLbl.text = Lexicon.GetName(scenarioGame.scenarioData.scenarioId);
            scenarioIdLbl.gameObject.SetActive(true);
            scenarioIdLbl.text = "[{0}]".Format(scenarioGame.scenarioData.scenarioId);
        }
        else
        {
            titleLbl.text = scenarioGame.title;
            scenarioIdLbl.gameObject.SetActive(false);
        }

        thumbnailImg.texture = (Texture)scenarioGame.thumbnail;
        filenameLbl.text = "(" + scenarioGame.filename + ")";
        timestampLbl.text = scenarioGame.modifiedTimestamp.ToString();
        // A workshopPublishedFileId of 0 counts as unpublished.
        publishedLbl.text = scenarioGame.workshopPublishedFileId == 0 ? LocalizationManager.GetTranslation("MapWorkshopStatus_Unpub") : LocalizationManager.GetTranslation("MapWorkshopStatus_Pub");

        var teams = scenarioGame.scenarioData.teams;
        if(teams.Count > 0) // have teams for multiplayer launch
        {
            if (teams.Count == 1)
            {
                // A single team shows its player count in the solo format, with no combat icon.
                playerCountLbl.text = LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDescSolo").Format(teams[0].players.Count);
                combatIconImg.SetActive(false);
            }
            else
            {
                // Teams of 2, 2 and 1 players give "2P vs 2P vs 1P", where "vs" is the translated
                // separator. The separator is added only once the builder is non-empty, so it
                // appears between entries and never first.
                StringBuilder results = new StringBuilder();
                for(int i = 0; i < teams.Count; i++)
                {
                    if (results.Length > 0)
                    {
                        results.AppendFormat(" {0} ", LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDescVs"));
                    }

                    results.AppendFormat("{0}P", teams[i].players.Count.ToString());
                }

                playerCountLbl.text = LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDesc").Format(results.ToString());
                combatIconImg.SetActive(true);
            }
        }
        else
        {
            // Without teams, the player count picks the singular or plural format; the combat icon
            // shows only for two or more players.
            playerCountLbl.text = (scenarioGame.scenarioData.players.Count == 1 ? LocalizationManager.GetTranslation("Player_Single") : LocalizationManager.GetTranslation("Player_Plural")).Format(scenarioGame.scenarioData.players.Count.ToString());
            combatIconImg.SetActive(scenarioGame.scenarioData.players.Count > 1);

        }

        // Both change icons appear only for published scenarios; unpublished changes select which
        // one is shown.
        unpublishedChangedIcon.SetActive(scenarioGame.HasUnpublishedChanges() && scenarioGame.workshopPublishedFileId != 0);
        publishedNoChangesIcon.SetActive(!scenarioGame.HasUnpublishedChanges() && scenarioGame.workshopPublishedFileId != 0);
        // The published group is shown only on the Mod platform type.
        publishedGrp.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.Mod);

    }

    public override void Deactivate()
    {
        onSelect = null;
        onDoubleClick = null;
        scenarioGame = null;

        // Reset so a reused row starts unselected.
        toggle.isOn = false;

        base.Deactivate();
    }

    public void Select(bool isOn)
    {
        // Only turning the toggle on raises onSelect; turning it off raises nothing.
        if(isOn)
        {
            if (onSelect != null)
            {
                onSelect(scenarioGame);
            }

        }
    }
}
