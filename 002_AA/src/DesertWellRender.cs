/*
 * Desert well variant of WellRender. CustomUpdate scrubs the down clip by the first worker's
 * progress and plays the active state's animation trigger sounds as progress passes each trigger
 * point. RefreshFloor works out the UV rectangle of one 128-pixel atlas tile for the well's floor
 * and writes its four corners to the first corner mesh's uv3, ordered to match the building's flip
 * and rotation.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class DesertWellRender : WellRender {
    public MeshFilter[] cornerMeshFilters;
    //animation
    private const string ANIM_PROCESS = "DesertWell_Down";
    private const string ANIM_IDLE = "Well_Idle";

    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
    }

    /// <summary>
    /// The default UV origin is emptyCoordRect. If the atlas dictionary has an entry for this
    /// building type and age, the origin becomes that rect's position plus the tile layer's terrain
    /// tile offset, measured in tiles. With an atlas 2048 wide, one tile is 128/2048 = 0.0625, so
    /// terrainTileOffsetX 2 adds 0.125 to x.
    /// </summary>
    private void RefreshFloor() {
        Rect emptyCoordRect = ResourceSingleton<GlobalAssetManager>.Instance.emptyCoordRect;
        int atlasWidth = ResourceSingleton<GlobalAssetManager>.Instance.customDetailAtlasWidth;
        int atlasHeight = ResourceSingleton<GlobalAssetManager>.Instance.customDetailAtlasHeight;
        float coordX = emptyCoordRect.x;
        float coordY = emptyCoordRect.y;
        float uvWidth = 128f / (float)ResourceSingleton<GlobalAssetManager>.Instance.customDetailAtlasWidth;
        float uvHeight = 128f / (float)ResourceSingleton<GlobalAssetManager>.Instance.customDetailAtlasHeight;
        bool flipped = building.isFlipped;
        int rotationInt = building.occupierData.rotation.ToRotationInt();
        // The terrain offsets are read from the additional floor layer at footprint offset (0, 1).
        FloorTileLayer additionalFloorLayer = building.occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(0, 1));
        Rect buildingFloorCoordRect;
        if(ResourceSingleton<GlobalAssetManager>.Instance.buildingFloorCoordDict.TryGetValue(new BuildingAge(building.typeId, building.age), out buildingFloorCoordRect)) {
            coordX = buildingFloorCoordRect.x + additionalFloorLayer.terrainTileOffsetX * (128f / (float)atlasWidth);
            coordY = buildingFloorCoordRect.y + additionalFloorLayer.terrainTileOffsetY * (128f / (float)atlasHeight);
        }

        Vector2 TF = new Vector2(coordX, coordY + uvHeight);
        Vector2 TR = new Vector2(coordX + uvWidth, coordY + uvHeight);
        Vector2 BF = new Vector2(coordX, coordY);
        Vector2 BR = new Vector2(coordX + uvWidth, coordY);
        Vector2[] newCoords = new Vector2[4];
        //
        if(flipped) {
            if(rotationInt == 0) {
                newCoords[0] = TR;
                newCoords[1] = TF;
                newCoords[2] = BR;
                newCoords[3] = BF;
            }
            else if(rotationInt == 3) {
                newCoords[0] = TF;
                newCoords[1] = BF;
                newCoords[2] = TR;
                newCoords[3] = BR;
            }
            else if(rotationInt == 1) {
                newCoords[0] = BR;
                newCoords[1] = TR;
                newCoords[2] = BF;
                newCoords[3] = TF;
            }
            else if(rotationInt == 2) {
                newCoords[0] = BF;
                newCoords[1] = BR;
                newCoords[2] = TF;
                newCoords[3] = TR;
            }
        }
        else {
            if(rotationInt == 0) {
                newCoords[0] = TF;
                newCoords[1] = TR;
                newCoords[2] = BF;
                newCoords[3] = BR;
            }
            else if(rotationInt == 3) {
                newCoords[0] = TR;
                newCoords[1] = BR;
                newCoords[2] = TF;
                newCoords[3] = BF;
            }
            else if(rotationInt == 1) {
                newCoords[0] = BF;
                newCoords[1] = TF;
                newCoords[2] = BR;
                newCoords[3] = TR;
            }
            else if(rotationInt == 2) {
                newCoords[0] = BR;
                newCoords[1] = BF;
                newCoords[2] = TR;
                newCoords[3] = TF;
            }
        }
        Debug.LogFormat("cornerMeshFilters[0].mesh.uv3: {0}", cornerMeshFilters[0].mesh.uv3.Length);
        // MeshFilter.mesh acts on this filter's own mesh instance, and the corner mesh is expected
        // to have four vertices to match the four UV entries.
        cornerMeshFilters[0].mesh.uv3 = newCoords;
    }

    /// <summary>
    /// Needs at least one worker on animation-dirty updates. After sampling the down clip at the
    /// current progress, it checks the active state's current trigger: once progress is greater
    /// than percent plus round (percent 0.4 with round 0 fires once progress passes 0.4), the
    /// trigger's sound plays if one is set, and ProcessTrigger is then called whether or not a
    /// sound played.
    /// </summary>
    public override bool CustomUpdate() {
        if(base.CustomUpdate()) {
            if((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                float progressRatio = building.workerUnits[0].GetProgress();
                Debug.LogFormat("well progress: {0}", progressRatio);
                AnimationTriggerGroup activeAnimTriggerGrp = animTriggerDict[Building.State.ACTIVE];
                //
                curAnimState = anim[ANIM_PROCESS];
                if(curAnimState != null) {
                    curAnimState.enabled = true;
                    curAnimState.weight = 1f;
                    curAnimState.normalizedTime = progressRatio;
                    anim.Sample();
                    curAnimState.enabled = false;
                }
                //check for sfx
                if(progressRatio > activeAnimTriggerGrp.currentCheckTrigger.percent + activeAnimTriggerGrp.currentCheckTrigger.round) {
                    AnimationTrigger.ID triggerId = activeAnimTriggerGrp.currentCheckTrigger.id;
                    //
                    if(activeAnimTriggerGrp.currentCheckTrigger.triggerSFX != null) {
                        MasterAudio.PlaySound3DAtVector3AndForget(
                            activeAnimTriggerGrp.currentCheckTrigger.triggerSFX, 
                            customAudioTfm.position,
                            1f,
                            CoreManager.instance.GetAudioGameSpeed()
                        );
                    }
                    //
                    activeAnimTriggerGrp.ProcessTrigger();
                }
            }
            return true;
        }
        return false;
    }
}
