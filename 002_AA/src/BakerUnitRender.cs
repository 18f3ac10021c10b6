/*
 * Unit render for bakers with no behaviour beyond UnitRender.
 */
using UnityEngine;

public class BakerUnitRender : UnitRender {
}
