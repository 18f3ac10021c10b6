/*
 * Instead of the base refresh, seats the captain at the origin of its parent boat render's unit
 * holder; nothing happens while the parent has no render.
 */
using UnityEngine;

public class BoatCaptainUnitRender : UnitRender {
  protected override void InstantRefresh() {
    EntityRender parentRender = unit.parentEntity?.GetRender();
    if (parentRender != null) {
      transform.SetParent(((BoatRender)parentRender).unitTransformHolder);
      transform.localPosition = Vector3.zero;
      transform.localRotation = Quaternion.identity;
    }
  }
}
