/*
 * Places a train car on its track: the locomotor's progress along the current track piece gives
 * the ground position, height, yaw and pitch, which are written straight to the transform.
 * InstantRefresh and CustomUpdate compute the same pose. The first runs at creation; the second
 * acts only when the base update reports the entity dirty.
 */
using UnityEngine;

public class TrainEntityRender : EntityRender {
  public Vector3 offset = Vector3.up;
  protected TrainLocomotorData trainLocomotorData;
  Vector3 targetUp;
  Vector3 currentPos;
  Vector3 currentRot;

  public override void OnCreation(Entity entity) {
    base.OnCreation(entity);
    trainLocomotorData = ((TrainEntity)entity).trainLocomotorData;
    InstantRefresh();
  }

  void UpdateHeight() {
    // Track height is scaled by 0.1 into world units, so a progress height of 5 puts the car at y
    // = 0.5.
    currentPos.y = trainLocomotorData.currentTrackSubLoc.track.GetProgressHeight(trainLocomotorData.currentTrackSubLoc.entryDirection, trainLocomotorData.GetProgress()) * 0.1f;
  }

  public void InstantRefresh() {
    float progress = trainLocomotorData.GetProgress();

    // Without a track piece there is no pose to compute, so the transform is left as it is.
    if (trainLocomotorData.currentTrackSubLoc.track == null) {
      return;
    }

    FloorVector2 pos = trainLocomotorData.currentTrackSubLoc.track.GetProgressPosition(trainLocomotorData.currentTrackSubLoc.entryDirection, progress);
    currentPos.x = pos.x;
    currentPos.z = pos.y;
    UpdateHeight();
    float pitch = trainLocomotorData.currentTrackSubLoc.track.GetProgressPitch(trainLocomotorData.currentTrackSubLoc.entryDirection, trainLocomotorData.isMovingForwards, progress);
    currentRot.y = trainLocomotorData.currentTrackSubLoc.track.GetProgressRotation(trainLocomotorData.currentTrackSubLoc.entryDirection, trainLocomotorData.isMovingForwards, progress);

    // Only engines turn around when running backwards: they yaw by 180 degrees, and their pitch is
    // negated because that turn reverses which way a climb tilts. Other cars keep the track's
    // orientation.
    if (entity.type == EntityInfo.Type.TRAIN_ENGINE && trainLocomotorData.isMovingForwards == false) {
      currentRot.y += 180f;
      pitch *= -1f;
    }

    Quaternion newRot = Quaternion.Euler(currentRot);
    // Pitch is applied about the car's own right axis after the yaw, tilting it along the
    // direction of travel.
    newRot *= Quaternion.AngleAxis(pitch, Vector3.right);

    transform.rotation = newRot;
    transform.position = currentPos;
  }

  public void MoveToLocation(FloorIntVector2 pos) {
    // Snaps to the centre of a floor tile at ground level; tile (3, 7) becomes (3.5, 0, 7.5).
    transform.position = new Vector3(pos.x + .5f, 0, pos.y + .5f);
  }

  public override bool CustomUpdate() {
    bool isDirty = base.CustomUpdate();
    if (isDirty) {
      // Without a track piece there is no pose to compute, so the transform is left as it is.
      if (trainLocomotorData.currentTrackSubLoc.track == null) {
        return true;
      }
      float progress = trainLocomotorData.GetProgress();
      
      FloorVector2 pos = trainLocomotorData.currentTrackSubLoc.track.GetProgressPosition(trainLocomotorData.currentTrackSubLoc.entryDirection, progress);
      currentPos.x = pos.x;
      currentPos.z = pos.y;
      UpdateHeight();
      float pitch = trainLocomotorData.currentTrackSubLoc.track.GetProgressPitch(trainLocomotorData.currentTrackSubLoc.entryDirection, trainLocomotorData.isMovingForwards, progress);
      currentRot.y = trainLocomotorData.currentTrackSubLoc.track.GetProgressRotation(trainLocomotorData.currentTrackSubLoc.entryDirection, trainLocomotorData.isMovingForwards, progress);
      
      if (entity.type == EntityInfo.Type.TRAIN_ENGINE && trainLocomotorData.isMovingForwards == false) {
        currentRot.y += 180f;
        pitch *= -1f;
      }
      
      Quaternion newRot = Quaternion.Euler(currentRot);
      newRot *= Quaternion.AngleAxis(pitch, Vector3.right);
      
      transform.rotation = newRot;
      transform.position = currentPos;
      return true;
    }
    return false;
  }
}
