/*
 * Barracks building render that adds nothing to BuildingRender.
 */
using UnityEngine;

public class BarracksRender : BuildingRender
{
    
}
