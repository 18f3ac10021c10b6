using System.Collections.Generic;

/// <summary>
/// Lays roads the way InputPathState lays paths, ordering them with the road command.
/// </summary>
public class InputRoadState : InputPathState
{
    public InputRoadState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
        routeTypeId = LandRouteID.DIRT_ROAD;
    }

    protected override UserCommand CreateCommand(List<FloorTileLayer> layers)
    {
        return new CreateRoadUserCommand(routeTypeId, layers);
    }
}
