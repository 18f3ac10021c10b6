/*
 * A pooled, toggle-based row for one Steam Workshop scenario in the browser. Init stores the item
 * details, its list index and the scenario metadata. Refresh then draws the title, creator, DLC
 * need, player-mode label, installed marker and a five-step rating. The creator name may not be
 * known yet, so the row shows a placeholder and, while active, listens to WorkshopManager's
 * name-change event to redraw it. Selecting raises onSelect with the index and the details.
 */
using System;
using I2.Loc;
using Steamworks;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ScenarioBrowserRowUI : AssetPoolItem
{
	public event Action<int, SteamUGCDetails_t> onSelect;

	public SteamUGCDetails_t scenarioDetails { get; private set; }

	public void Init(int index, SteamUGCDetails_t scenarioDetails, ScenarioGameMetadata scenarioGameMetadata)
	{
		this.scenarioDetails = scenarioDetails;
		this.index = index;
		this.scenarioGameMetadata = scenarioGameMetadata;
		this.Refresh();
	}

	/// <summary>
	/// Needs the metadata passed to Init, because needsDLC1 is read from it.
	/// </summary>
	public void Refresh()
	{
		((TMP_Text)this.titleLbl).text = this.scenarioDetails.m_rgchTitle;
		this.RefreshCreatorName();
		this.dlc1NeededGrp.SetActive(this.scenarioGameMetadata.needsDLC1);
		// Tags form a comma list, and the last "Peaceful" or "Military" tag wins.
		// "Military,Peaceful" gives 1 and shows the one-player label. "Military" alone gives 2 and
		// also shows the combat group. With neither tag, both stay hidden.
		int num = 0;
		string[] array = this.scenarioDetails.m_rgchTags.Split(',', StringSplitOptions.None);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].Equals("Peaceful"))
			{
				num = 1;
			}
			else if (array[i].Equals("Military"))
			{
				num = 2;
			}
		}
		((Component)this.playerCountLbl).gameObject.SetActive(false);
		this.playerCountCombatGrp.SetActive(false);
		if (num == 1)
		{
			((TMP_Text)this.playerCountLbl).text = LocalizationManager.GetTranslation("ScenarioBrowser_FilterPlayers_1", true, 0, true, false, null, null);
			((Component)this.playerCountLbl).gameObject.SetActive(true);
		}
		else if (num > 1)
		{
			((TMP_Text)this.playerCountLbl).text = LocalizationManager.GetTranslation("ScenarioBrowser_FilterPlayers_2", true, 0, true, false, null, null);
			this.playerCountCombatGrp.SetActive(true);
			((Component)this.playerCountLbl).gameObject.SetActive(true);
		}
		// Refresh always hides the play button. The installed marker follows WorkshopManager's
		// item state.
		this.playButtonGameObject.SetActive(false);
		this.subscribedGameObject.SetActive(ResourceSingleton<WorkshopManager>.Instance.CheckItemState(this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId, EItemState.k_EItemStateInstalled));
		// The first voteRating of the five fills are shown, e.g. a rating of 3 lights fills 0 to
		// 2. ratingFills needs at least five entries.
		int voteRating = WorkshopManager.GetVoteRating(this.scenarioDetails);
		for (int j = 0; j < 5; j++)
		{
			this.ratingFills[j].gameObject.SetActive(j < voteRating);
		}
		// Total votes: 12 up and 3 down show "(15)". With no votes the count is hidden.
		uint num2 = this.scenarioDetails.m_unVotesUp + this.scenarioDetails.m_unVotesDown;
		if (num2 > 0U)
		{
			((Component)this.rateCountLbl).gameObject.SetActive(true);
			((TMP_Text)this.rateCountLbl).text = ReusableData.FormatString<uint>("({0})", num2);
			return;
		}
		((Component)this.rateCountLbl).gameObject.SetActive(false);
	}

	/// <summary>
	/// RequestUserInformation returns false when the name is already available, so it is shown at
	/// once. Otherwise "..." is shown until a name change for this owner refreshes the label.
	/// </summary>
	private void RefreshCreatorName()
	{
		if (!SteamFriends.RequestUserInformation(new CSteamID(this.scenarioDetails.m_ulSteamIDOwner), true))
		{
			((TMP_Text)this.creatorLbl).text = SteamFriends.GetFriendPersonaName(new CSteamID(this.scenarioDetails.m_ulSteamIDOwner));
			return;
		}
		((TMP_Text)this.creatorLbl).text = "...";
	}

	/// <summary>
	/// This subscription to a static event must pair with the unsubscribe in Deactivate, so
	/// released rows are not kept alive or redrawn.
	/// </summary>
	public override void Activate()
	{
		base.Activate();
		WorkshopManager.onPersonaNameChange += this.WorkshopManager_onPersonaNameChange;
	}

	public override void Deactivate()
	{
		this.onSelect = null;
		WorkshopManager.onPersonaNameChange -= this.WorkshopManager_onPersonaNameChange;
		this.scenarioGameMetadata = null;
		this.toggle.isOn = false;
		base.Deactivate();
	}

	private void WorkshopManager_onPersonaNameChange(ulong obj)
	{
		if (obj == this.scenarioDetails.m_ulSteamIDOwner)
		{
			this.RefreshCreatorName();
		}
	}

	/// <summary>
	/// Activating locks the toggle and raises onSelect. Deactivating unlocks the toggle and turns
	/// it off.
	/// </summary>
	public void Set(bool active)
	{
		if (active)
		{
			this.toggle.interactable = false;
			this.Select();
			return;
		}
		this.toggle.interactable = true;
		this.toggle.isOn = false;
	}

	public void Select()
	{
		Action<int, SteamUGCDetails_t> action = this.onSelect;
		if (action == null)
		{
			return;
		}
		action(this.index, this.scenarioDetails);
	}

	public Toggle toggle;

	public Image iconImg;

	public TextMeshProUGUI titleLbl;

	public TextMeshProUGUI creatorLbl;

	public GameObject dlc1NeededGrp;

	public TextMeshProUGUI playerCountLbl;

	public GameObject playerCountCombatGrp;

	public GameObject playButtonGameObject;

	public GameObject subscribedGameObject;

	[Header("audio")]
	[SoundGroup]
	public string saveGameButtonSFX;

	[SoundGroup]
	public string deleteGameButtonSFX;

	private ScenarioGameMetadata scenarioGameMetadata;

	public Image[] ratingFills;

	public TextMeshProUGUI rateCountLbl;

	private float lastClick;

	private int index;
}
