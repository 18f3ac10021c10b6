/*
 * Places a tunnel segment on the ground at its base layer's low height, turned by its occupier
 * rotation. It shows an entrance arch only on the first or last segment of its parent tunnel, and
 * that visible arch also serves as the outline object.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class TunnelSegmentRender : EntityRender {
  FloorTileLayer tileLayer;
  TunnelSegmentSubAssetRender subAssetRender;

  public GameObject startArchGrp;
  public GameObject startGapFillGrp;
  public GameObject endArchGrp;
  public GameObject endGapFillGrp;

  public override void OnCreation(Entity entity) {
    base.OnCreation(entity);
    OnPositionUpdated();
    UpdateDetails();
  }

  public override void Reset() {
    base.Reset();
  }

  protected override GameObject GetOutlineGameObject() {
    if (startArchGrp.activeSelf) {
      return startArchGrp;
    } else if (endArchGrp.activeSelf) {
      return endArchGrp;
    }
    // Middle segments have no active arch and so return no outline object.
    return null;
  }

  void UpdateDetails() {
    TunnelSegment tunnelSegment = (TunnelSegment)entity;
    startArchGrp.SetActive(false);
    endArchGrp.SetActive(false);

    List<TunnelSegment> tunnelSegments = tunnelSegment.parentTunnel.segments;
    int index = tunnelSegments.IndexOf(tunnelSegment);
    // The checks run in order, so a one-segment tunnel shows only the start arch, and a segment
    // missing from the list (index -1) shows neither.
    if (index == 0) {
      startArchGrp.SetActive(true);
    } else if (index == tunnelSegments.Count - 1) {
      endArchGrp.SetActive(true);
    }
  }

  protected override void OnPositionUpdated() {
    TunnelSegment tunnelSegment = (TunnelSegment)entity;
    GameRender.instance.floorRender.SetGroundLocationDirect(transform, tunnelSegment.occupierData.mainBaseLayer, tunnelSegment.occupierData.mainBaseLayer.lowHeight);
    transform.rotation = Quaternion.Euler(new Vector3(0, tunnelSegment.occupierData.rotation.ConvertToDegrees(), 0));
  }
}
