/*
 * Adds no behaviour of its own; all rendering comes from BuildingRender.
 */
using UnityEngine;

public class LargeTrainStationRender : BuildingRender {
}
