/*
 * Tunnel entity render that only defers to the base EntityRender for creation and reset.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class TunnelRender : EntityRender {
  public override void OnCreation(Entity entity) {
    base.OnCreation(entity);
  }

  public override void Reset() {
    base.Reset();
  }
}
