/// <summary>
/// An entry of a tutorial's allowedBuildingStacks (TutorialBase). No tutorial or other code gives
/// one any content, so it holds none; it is saved with the tutorial as a plain value.
/// </summary>
public struct BuildingStack
{
}
