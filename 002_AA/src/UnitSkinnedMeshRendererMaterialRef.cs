using UnityEngine;

/// <summary>
/// One skinned bot mesh: materialIndex is the slot that takes the owner colour, faceIndex the slot
/// whose offsets pick the face (BotFace).
/// </summary>
[System.Serializable]
public class UnitSkinnedMeshRendererMaterialRef
{
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public int materialIndex;
    public int faceIndex;
}
