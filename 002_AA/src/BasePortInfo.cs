/// <summary>
/// Port building info that adds no data beyond BuildingInfo.
/// </summary>
public class BasePortInfo : BuildingInfo
{
}
