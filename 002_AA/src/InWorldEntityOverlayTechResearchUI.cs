/// <summary>
/// Icon of the tech the building is researching.
/// </summary>
public class InWorldEntityOverlayTechResearchUI : InWorldEntityOverlayBaseUI
{
    public BuildingTechResearchProject techResearchProject { get; private set; }

    public void Init(Building building, BuildingTechResearchProject techResearchProject, int priority)
    {
        this.techResearchProject = techResearchProject;
        base.Init(building, priority);
    }
}
