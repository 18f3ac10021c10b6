/*
 * Adds nothing to BuildingRender; all behaviour comes from the base.
 */
using UnityEngine;

public class WeaverRender : BuildingRender
{
}
