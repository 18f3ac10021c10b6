/*
 * Places the bot generator model on a building tile and poses its creation animation from progress
 * values that callers push in, instead of letting the clips play by themselves. Init positions and
 * rotates the model from the data info, mirroring it for flipped buildings and adding a height
 * offset. OnChangeColour tints two groups of mesh materials through the shared EntityRender
 * property block. The generation callbacks play a start sound, scrub the process clip to a given
 * progress, and return to the idle clip's first frame once generation completes.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class BotGeneratorRender : BaseMonoBehaviour {
    public Animation botCreationAnim;
    public AnimationClip botCreationIdleClp;
    public AnimationClip botCreationProcessClp;
    //
    [SoundGroup]
    public string botCreationSFX;
    //
    public List<UnitMeshRendererMaterialRef> primaryMeshRendererRefs;
    public List<UnitMeshRendererMaterialRef> secondaryMeshRendererRefs;

    public void Init(Building building, BuildingBotCreationData botCreationData) {
        BuildingBotCreationDataInfo info = botCreationData.GetInfo<BuildingBotCreationDataInfo>();
        FloorIntVector2 floorCoord = info.floorCoord;
        FloorVector2 floorCoordOffset = info.floorCoordOffset;
        //
        if(building.isFlipped) {
            // Flipped buildings mirror both the tile coordinate and the fractional offset.
            floorCoord.Flip();
        }
        if(building.isFlipped) {
            floorCoordOffset.Flip();
        }
        //
        FloorTileLayer floorTileLayer = building.occupierData.GetAdditionalLayerByOffset(floorCoord);
        GameRender.instance.floorRender.SetGroundLocationDirect(transform, floorTileLayer, -1);
        //
        Vector3 coordOffsetPos = floorCoordOffset.ToFloorVector3().ToVector3();
        // The height offset raises the model above the ground position set just before, on top of
        // the horizontal offset.
        coordOffsetPos.y += info.heightOffset;
        transform.localPosition += coordOffsetPos;
        //
        FloorIntVector2 floorRotation = info.floorRotation;
        //
        if(building.isFlipped) {
            // A flip swaps only EAST and WEST; other facings keep their rotation.
            if(floorRotation == FloorIntVector2.EAST) {
                floorRotation = FloorIntVector2.WEST;
            }
            else if(floorRotation == FloorIntVector2.WEST) {
                floorRotation = FloorIntVector2.EAST;
            }
        }
        transform.localRotation = Quaternion.Euler(new Vector3(0f, (float)floorRotation.ConvertToDegrees(), 0f));
        //
    }

    public void OnChangeColour(PlayerColourId playerColourId) {
        Color primaryColor = playerColourId.ToColour1();
        Color secondaryColor = playerColourId.ToColour2();
        //
        EntityRender.propertyBlock.Clear();
        //
        EntityRender.propertyBlock.SetColor("_Color", primaryColor);
        foreach(UnitMeshRendererMaterialRef unitMeshRendererRef in primaryMeshRendererRefs) {
            unitMeshRendererRef.meshRenderer.SetPropertyBlock(
                EntityRender.propertyBlock, 
                unitMeshRendererRef.materialIndex
            );
        }

        EntityRender.propertyBlock.SetColor("_Color", secondaryColor);
        foreach(UnitMeshRendererMaterialRef unitMeshRendererRef in secondaryMeshRendererRefs) {
            unitMeshRendererRef.meshRenderer.SetPropertyBlock(
                EntityRender.propertyBlock, 
                unitMeshRendererRef.materialIndex
            );
        }
    }

    public void OnBotGenerationStarted() {
        MasterAudio.PlaySound3DAtVector3AndForget(
            botCreationSFX, 
            transform.position,
            1f,
            (float)CoreManager.instance.GetGameSpeed()
        );
    }

    public void OnBotGenerationCompleted() {
        // The AnimationState is looked up by clip name, so the clip has to be present on
        // botCreationAnim under that name for the idle frame to be applied.
        AnimationState botCreationAnimState = botCreationAnim[botCreationIdleClp.name];
        if(botCreationAnimState != null) {
            botCreationAnimState.enabled = true;
            botCreationAnimState.weight = 1f;
            botCreationAnimState.normalizedTime = 0f;
            botCreationAnim.Sample();
            botCreationAnimState.enabled = false;
        }
    }

    /// <summary>
    /// deployProgress is used directly as the normalized clip time, so 0.5 shows the middle frame
    /// of the process clip; enabling and then disabling the state around Sample holds that frame
    /// without playback.
    /// </summary>
    public void OnUpdateBotGenerationProgress(float deployProgress) {
        AnimationState botCreationAnimState = botCreationAnim[botCreationProcessClp.name];
        if(botCreationAnimState != null) {
            botCreationAnimState.enabled = true;
            botCreationAnimState.weight = 1f;
            botCreationAnimState.normalizedTime = deployProgress;
            botCreationAnim.Sample();
            botCreationAnimState.enabled = false;
        }
    }
}
