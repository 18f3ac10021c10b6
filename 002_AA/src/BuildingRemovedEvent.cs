/*
 * Event of type BuildingRemoved carrying a list of floor coordinates.
 */
using System.Collections.Generic;

public class BuildingRemovedEvent : EntityEvent
{
    public List<FloorIntVector2> floorCoords;

    public BuildingRemovedEvent()
    {
        type = Type.BuildingRemoved;
    }
}
