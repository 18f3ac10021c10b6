/*
 * Gives animation events a way to change a bot's face through its assigned BotFace.
 */
using UnityEngine;

public class CaptainUnitAnimationEventHandler : BaseMonoBehaviour {
  public BotFace botFace;
  public SkinnedMeshRenderer skinnedMeshRenderer;

  public void ChangeFace(BotFace.FaceType faceType) {
    botFace.ChangeFace(faceType);
  }
}
