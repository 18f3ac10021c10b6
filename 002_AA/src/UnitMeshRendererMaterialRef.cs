/*
 * Serializable pointer to one material slot on a mesh renderer, so SetPropertyBlock can target
 * just that slot.
 */
using UnityEngine;

[System.Serializable]
public class UnitMeshRendererMaterialRef {
  public MeshRenderer meshRenderer;
  public int materialIndex;
  public int faceIndex;

  public UnitMeshRendererMaterialRef() {
    
  }
}
