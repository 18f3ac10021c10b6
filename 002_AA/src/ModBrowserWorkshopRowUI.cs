/*
 * Shows one Steam Workshop search result from its SteamUGCDetails_t: the title, the creator name,
 * a preview image, a subscription state badge, and a vote rating with its count. Init stores the
 * details and the index, sets the selection without notifying, then draws the text and the image.
 * While active, the row listens to WorkshopManager: a matching preview image or owner name change
 * redraws that part, and any subscribe or unsubscribe event redraws the whole row. Selecting
 * through the toggle raises onSelect, which Deactivate clears along with the listeners before
 * resetting the toggle.
 */
using System;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModBrowserWorkshopRowUI : AssetPoolItem {

	public event Action<ModBrowserWorkshopRowUI> onSelect;

	public Toggle toggle;
	public Image		placeholderIconImg;
	public GameObject	mainIconGrp;
	public RawImage		mainIconImg;
	public TextMeshProUGUI titleLbl;
	public TextMeshProUGUI	creatorLbl;

	public GameObject	installingGameObject;
	public GameObject	subscribedGameObject;
	public GameObject	needsUpdateGameObject;
	[Header("audio")]
	[SoundGroup]
	public string saveGameButtonSFX;
	[SoundGroup]
	public string deleteGameButtonSFX;

	public Image[] ratingFills;
	public TextMeshProUGUI	rateCountLbl;

	public SteamUGCDetails_t workshopModEntryDetails { get; private set; }

	float lastClick = 0f;
	int index;

	public void Init(int index, SteamUGCDetails_t workshopModEntryDetails, bool isSelected) {
		this.workshopModEntryDetails = workshopModEntryDetails;
		this.index = index;
		toggle.SetIsOnWithoutNotify(isSelected);

		Refresh();
		RefreshImage();
	}

	public void Refresh() {
		titleLbl.text = workshopModEntryDetails.m_rgchTitle;
		RefreshCreatorName();

		System.DateTime updatedTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		updatedTime = updatedTime.AddSeconds(workshopModEntryDetails.m_rtimeUpdated);

		bool isInstalled = WorkshopManager.Instance.CheckItemState(workshopModEntryDetails.m_nPublishedFileId.m_PublishedFileId, EItemState.k_EItemStateInstalled);
		bool isSubscribed = WorkshopManager.Instance.CheckItemState(workshopModEntryDetails.m_nPublishedFileId.m_PublishedFileId, EItemState.k_EItemStateSubscribed);
		var needsUpdate = WorkshopManager.Instance.DoesItemNeedUpdate(workshopModEntryDetails.m_nPublishedFileId.m_PublishedFileId);

		// The three badges exclude each other and are all hidden when not subscribed: subscribed,
		// installed and up to date shows only the subscribed badge; subscribed but not installed
		// shows installing; a needed update overrides both.
		subscribedGameObject.SetActive(isSubscribed && isInstalled && !needsUpdate);
		installingGameObject.SetActive(isSubscribed && !isInstalled && !needsUpdate);
		needsUpdateGameObject.SetActive(isSubscribed && needsUpdate);

		var voteRating = WorkshopManager.GetVoteRating(workshopModEntryDetails);
		// Assumes ratingFills holds at least five images; a rating of 3 shows fills 0 to 2 and
		// hides 3 and 4.
		for (int i = 0; i < 5; i++) {
			ratingFills[i].gameObject.SetActive(i < voteRating);
		}
		// Up and down votes together; with 4 up and 1 down the label reads (5), and with no votes
		// it is hidden.
		var voteCount = workshopModEntryDetails.m_unVotesUp + workshopModEntryDetails.m_unVotesDown;
		if (voteCount > 0) {
			rateCountLbl.gameObject.SetActive(true);
			rateCountLbl.text = ReusableData.FormatString("({0})", voteCount);

		} else {
			rateCountLbl.gameObject.SetActive(false);
		}
	}

	void RefreshCreatorName() {
		// Steam's RequestUserInformation returns false when the name is already cached, so the
		// name is shown at once; otherwise an ellipsis stays until onPersonaNameChange for this
		// owner calls back here.
		if (!Steamworks.SteamFriends.RequestUserInformation(new Steamworks.CSteamID(workshopModEntryDetails.m_ulSteamIDOwner), true)) {
			creatorLbl.text = Steamworks.SteamFriends.GetFriendPersonaName(new Steamworks.CSteamID(workshopModEntryDetails.m_ulSteamIDOwner));
		} else {
			creatorLbl.text = "...";
		}
	}

	void RefreshImage() {
		var img = WorkshopManager.Instance.GetPreviewImage(workshopModEntryDetails.m_nPublishedFileId);

		// Until WorkshopManager has the preview, the placeholder shows and the main group is
		// hidden; a later onPreviewImageLoaded with this file id swaps them.
		placeholderIconImg.gameObject.SetActive(img == null);
		mainIconGrp.gameObject.SetActive(img != null);
		if (img != null) {
			mainIconImg.texture = img;
		}
	}

	public override void Activate() {
		base.Activate();

		WorkshopManager.onPersonaNameChange += WorkshopManager_onPersonaNameChange;
		WorkshopManager.onPreviewImageLoaded += WorkshopManagerOnonPreviewImageLoaded;

		WorkshopManager.onSubscribeEvent += WorkshopManagerOnonSubscribeEvent;
		// Both events share one handler, which redraws without checking the id, so every active
		// row refreshes on any subscription change.
		WorkshopManager.onUnsubscribeEvent += WorkshopManagerOnonSubscribeEvent;
	}

	public override void Deactivate() {
		onSelect = null;
		WorkshopManager.onPersonaNameChange -= WorkshopManager_onPersonaNameChange;
		WorkshopManager.onPreviewImageLoaded -= WorkshopManagerOnonPreviewImageLoaded;

		WorkshopManager.onSubscribeEvent -= WorkshopManagerOnonSubscribeEvent;
		WorkshopManager.onUnsubscribeEvent -= WorkshopManagerOnonSubscribeEvent;

		// Set after onSelect is cleared, so the change this notifies cannot select anything.
		toggle.isOn = false;
		base.Deactivate();
	}

	void WorkshopManagerOnonSubscribeEvent(ulong id) {
		Refresh();
	}

	void WorkshopManagerOnonPreviewImageLoaded(PublishedFileId_t obj) {
		if (obj != workshopModEntryDetails.m_nPublishedFileId) return;
		RefreshImage();
	}

	void WorkshopManager_onPersonaNameChange(ulong obj) {
		if (obj == workshopModEntryDetails.m_ulSteamIDOwner) {
			RefreshCreatorName();
		}
	}

	public void Unselect() {
		toggle.isOn = false;
	}

	public void ClickToggle(bool isOn) {
		// Only turning on selects; turning off from Unselect or Deactivate raises nothing.
		if (!isOn) return;
		onSelect?.Invoke(this);
	}
}
