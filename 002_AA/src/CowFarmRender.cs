/*
 * A building render that adds no behaviour of its own to BuildingRender.
 */
using UnityEngine;

public class CowFarmRender : BuildingRender {
}
