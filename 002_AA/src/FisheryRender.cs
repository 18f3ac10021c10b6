/*
 * Adds nothing to BuildingRender; this building uses the base render behaviour unchanged.
 */
using UnityEngine;
using Newtonsoft.Json;

public class FisheryRender : BuildingRender {

}
