/*
 * Market window with two sections, market and contracts, each shown by its own sub-panel.
 * ChangeSubPanel closes the current sub-panel, opens the chosen one and refreshes it.
 * currentSection remembers the choice so that Activate reopens it. CustomRefresh forwards to the
 * open sub-panel, so one must have been opened first.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketPanel : CorePanelUI
{
    public enum Section
    {
        MARKET,
        CONTRACTS
    }

    [Header("Toggles")]
	public MarketPanelSectionToggleUI marketTgl;
	public MarketPanelSectionToggleUI contractsTgl; 

	[Header("Panels")]
	public MarketPanelMarketUI marketPanelUI;
	public MarketPanelContractsUI contractsPanelUI;

	[Header("Help")]
	public Transform helpHolderTfm;

	// Private Variables ________________________________
	private Dictionary<Section, MarketPanelSectionToggleUI> toggleDict = new Dictionary<Section, MarketPanelSectionToggleUI>();
	private MarketPanelSubSectionPanelUI currentSubPanelUI;
	public Section currentSection = Section.CONTRACTS;
	
	// Core ________________________
	public override void InitGame()
	{
		if (toggleDict.Count == 0)
		{
			PopulateToggleDict();
		}

		// Switching the toggle on is left to open the section through its change callback. An
		// already-on toggle raises no change, so the sub-panel is opened directly.
		if (!toggleDict[currentSection].mainTgl.isOn)
		{
			toggleDict[currentSection].mainTgl.isOn = true;
		}

		else
		{
			ChangeSubPanel(currentSection);
		}

		base.InitGame();
	}

	public override void Activate(float customRefreshDelay = -1)
	{
		// Help opens on its own only the first time, and the panel is then recorded as seen.
		if (!ProjectRomeUser.me.hasCheckedMarketPanel)
		{
			OpenHelp();
			Player.me.RegisterSeenMarketPanel();
		}

		// Recall last
		ChangeSubPanel(currentSection);
		base.Activate(customRefreshDelay);
	}

	public override void UnInitGame()
	{
		base.UnInitGame();
	}
	
	private void PopulateToggleDict()
	{
		toggleDict[Section.MARKET] = marketTgl;
		toggleDict[Section.CONTRACTS] = contractsTgl;
	}

	public void ForceClickToggle(Section section)
	{
		toggleDict[section].mainTgl.isOn = true;
	}

	public void ChangeSubPanel(Section subPanelType)
	{
		// If the section is already current, it is closed and reopened, which redraws it.
		if (currentSubPanelUI != null)
		{
			currentSubPanelUI.Close();
		}
		
		currentSection = subPanelType;

		switch (subPanelType)
		{
			case Section.MARKET: 
				currentSubPanelUI = marketPanelUI;
				break;
			case Section.CONTRACTS:
				currentSubPanelUI = contractsPanelUI;
				break;
		}

		currentSubPanelUI.Open();
		CustomRefresh();
	}

	protected override void CustomRefresh()
	{	
		base.CustomRefresh();
		currentSubPanelUI.Refresh();
	}

	protected override void OpenHelp()
	{
		GameUI.instance.OpenTopLeftHelpPanel(helpHolderTfm, Lexicon.HelpType.MarketPanel);
	}

	protected override void CloseHelp()
	{
		GameUI.instance.CloseTopLeftHelpPanel();
	}

	public void ClickMarketSection(bool isOn)
	{
		// A false call, from a toggle being switched off, is ignored, so only the newly selected
		// section opens.
		if (isOn)	
		{
			ChangeSubPanel(Section.MARKET);
		}
	}

	public void ClickContractsSection(bool isOn)
	{
		if (isOn)	
		{
			ChangeSubPanel(Section.CONTRACTS);
		}
	}
}
