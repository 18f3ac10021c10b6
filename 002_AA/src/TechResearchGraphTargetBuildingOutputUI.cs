/*
 * Shows the icon of the tech that a research project targets: Init stores the project and sets the
 * icon from its techId, and UnInit drops the stored project.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class TechResearchGraphTargetBuildingOutputUI : BaseMonoBehaviour
{
    public Image outputIconImg;

    public BuildingTechResearchProject techResearchProject { get; private set; }
    
    public void Init(BuildingTechResearchProject techResearchProject)
    {
        this.techResearchProject = techResearchProject;
        outputIconImg.sprite = IconManager.instance.GetSpriteIcon(techResearchProject.techId);

        Refresh();
    }

    public void UnInit()
    {
        techResearchProject = null;
    }

    public void Refresh()
    {

    }           
  }
