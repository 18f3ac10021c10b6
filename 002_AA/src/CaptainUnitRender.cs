/*
 * Unit render for captains that adds an Animator reference to UnitRender.
 */
using UnityEngine;

public class CaptainUnitRender : UnitRender {
  public Animator animator;
}
