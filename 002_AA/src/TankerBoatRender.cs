/*
 * Tanker boat render that adds nothing to BoatRender.
 */
using UnityEngine;

public class TankerBoatRender : BoatRender
{
}
