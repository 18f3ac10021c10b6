/*
 * Switches a bot's facial expression by writing a per-face shader offset into the shared property
 * block and applying it to the face material slot of the unit's skinned meshes. Awake registers it
 * with the UnitRender on the same object, which ChangeFace relies on for its renderer list. A face
 * that is already showing is not applied again. ChangeFaceSpecial does the same for one given
 * renderer and slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotFace : BaseMonoBehaviour {
  public enum FaceType {
    DEFAULT,
    HAPPY,
    STRUGGLING,
    ANGRY,
    BLINK,
    SLEEPY,
    STRUGGLING_2,
    CRYING,
    EMBARRASSED,
    CONFUSED,
    SAD,
    WINK
  }

  /// <summary>
  /// The offsets lay the twelve faces on a grid of four columns in steps of 0.25 along x, with rows
  /// going down in steps of -0.25 along y; SLEEPY at (0.25, -0.25) is the second column of the
  /// second row.
  /// </summary>
  static Dictionary<FaceType, Vector2> faceDict;
  Vector2 targetPos;
  Vector2 curPos;

  FaceType curFaceType;
  UnitRender unitRender;

  static BotFace() {
    faceDict = new Dictionary<FaceType, Vector2>(BotFaceFaceTypeComparer.instance);
    faceDict.Add(FaceType.DEFAULT, new Vector2(0f, 0f));
    faceDict.Add(FaceType.HAPPY, new Vector2(0.25f, 0f));
    faceDict.Add(FaceType.STRUGGLING, new Vector2(0.5f, 0f));
    faceDict.Add(FaceType.ANGRY, new Vector2(0.75f, 0f));
    faceDict.Add(FaceType.BLINK, new Vector2(0f, -0.25f));
    faceDict.Add(FaceType.SLEEPY, new Vector2(0.25f, -0.25f));
    faceDict.Add(FaceType.STRUGGLING_2, new Vector2(0.5f, -0.25f));
    faceDict.Add(FaceType.CRYING, new Vector2(0.75f, -0.25f));
    faceDict.Add(FaceType.EMBARRASSED, new Vector2(0f, -0.5f));
    faceDict.Add(FaceType.CONFUSED, new Vector2(0.25f, -0.5f));
    faceDict.Add(FaceType.SAD, new Vector2(0.5f, -0.5f));
    faceDict.Add(FaceType.WINK, new Vector2(0.75f, -0.5f));
  }

  void Awake() {
    unitRender = GetComponent<UnitRender>();
    if (unitRender != null) {
      unitRender.SetBotFace(this);
    }
  }

  public void ChangeFace(FaceType faceType) {
    if (curFaceType == faceType) {
      return;
    }

    this.curFaceType = faceType;

    // The block is shared across renders, so it is cleared before the offsets are written.
    EntityRender.propertyBlock.Clear();
    EntityRender.propertyBlock.SetFloat("_BotColourOffsetX", faceDict[curFaceType].x);
    EntityRender.propertyBlock.SetFloat("_BotColourOffsetY", faceDict[curFaceType].y);

    foreach (UnitSkinnedMeshRendererMaterialRef skinnedColourisedMeshRenderer in this.unitRender.skinnedColourisedMeshRenderers) {
      skinnedColourisedMeshRenderer.skinnedMeshRenderer.SetPropertyBlock(EntityRender.propertyBlock, skinnedColourisedMeshRenderer.faceIndex);
    }
  }

  public void ChangeFaceSpecial(FaceType faceType, SkinnedMeshRenderer skinnedMeshRenderer, int materialIndex) {
    if (curFaceType == faceType) {
      return;
    }

    this.curFaceType = faceType;

    EntityRender.propertyBlock.Clear();
    EntityRender.propertyBlock.SetFloat("_BotColourOffsetX", faceDict[curFaceType].x);
    EntityRender.propertyBlock.SetFloat("_BotColourOffsetY", faceDict[curFaceType].y);

    skinnedMeshRenderer.SetPropertyBlock(EntityRender.propertyBlock, materialIndex);
  }

  /// <summary>
  /// Editor context-menu entries for trying faces by hand.
  /// </summary>
  [ContextMenu("Test: Default")]
  void TestFaceDefault() {
    ChangeFace(FaceType.DEFAULT);
  }

  [ContextMenu("Test: Happy")]
  void TestFaceHappy() {
    ChangeFace(FaceType.HAPPY);
  }

  [ContextMenu("Test: Angry")]
  void TestFaceAngry() {
    ChangeFace(FaceType.ANGRY);
  }

  [ContextMenu("Test: Blink")]
  void TestFaceBlink() {
    ChangeFace(FaceType.BLINK);
  }
}
