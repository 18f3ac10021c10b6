/*
 * Sizes one bridge support leg so it reaches from the bridge down to the layer beneath. On the
 * first Init it records the leg base's authored local position. Every later Init starts again from
 * that position, so repeated calls do not accumulate. The top and base heights come either from a
 * tile corner or from a rotated point sampled on the layers. The leg base is lowered by their
 * difference, and the middle section is stretched to match.
 */
using System;
using UnityEngine;

[Serializable]
public class BridgeSupportsSupportRender
{
    public int id;
    public GameObject legMiddleGrp;
    public GameObject legBaseGrp;

    private Vector3 legBasePose;
    private bool hasSet;

    private const float baseOffsetY = 0.2f;

    public void Init(Bridge bridge, FloorIntVector2 bridgeRotation, BridgeSupport bridgeSupport)
    {
        // The authored position is captured only once, before any Init has moved the leg base.
        if (!hasSet)
        {
            legBasePose = legBaseGrp.transform.localPosition;
            hasSet = true;
        }
        legBaseGrp.transform.localPosition = legBasePose;
        Vector3 legBasePosition = legBaseGrp.transform.localPosition;

        float targetHeight;
        float targetBaseHeight;

        int cornerIndex = bridgeSupport.cornerIndex;

        // A corner index of -1 or lower means the support uses a point offset instead of a tile
        // corner.
        if (cornerIndex > -1)
        {
            // The corner is advanced by the bridge rotation, so the same leg reads the matching
            // corner once the bridge is rotated.
            cornerIndex = FloorIntVector2.AdvanceCornerIndex(cornerIndex, bridgeRotation.ToRotationInt());

            // A positive override height takes priority. Otherwise corner heights are stored in
            // tenths, so 25 gives 2.5.
            targetHeight = bridgeSupport.overrideHeight > 0 ? bridgeSupport.overrideHeight : bridgeSupport.layer.upperHeightData[cornerIndex] * 0.1f;
            targetBaseHeight = bridgeSupport.belowLayer.upperHeightData[cornerIndex] * 0.1f;
        }
        else
        {
            // The offset is rotated about the tile centre by shifting it to centre on 0, rotating,
            // then shifting back. The result is then added to the layer coordinate to get the
            // sampling point.
            FloorVector2 offset = new FloorVector2(bridgeSupport.offsetPos.x - 0.5f, bridgeSupport.offsetPos.y - 0.5f);
            offset = FloorVector2.Rotate(offset, bridgeRotation);
            offset.x += 0.5f;
            offset.y += 0.5f;

            Vector3 worldPoint = new Vector3(offset.x + bridgeSupport.layer.coord.x, 0, offset.y + bridgeSupport.layer.coord.y);

            targetHeight = FloorRender.GetLayerHeight(worldPoint, bridgeSupport.layer);
            targetBaseHeight = FloorRender.GetLayerHeight(worldPoint, bridgeSupport.belowLayer);
        }

        // The offset is capped at -0.65 or lower. For example, a top of 3.0 and a base of 1.0 give
        // -1.8, so the leg base drops to y -1.8 and the middle scales to 1 + 1.8 + 3 = 5.8. Equal
        // heights give 0.2, which is capped to -0.65 with a scale of 4.65.
        float offsetY = targetBaseHeight - targetHeight + baseOffsetY;
        if (offsetY > -0.65f)
        {
            offsetY = -0.65f;
        }

        legBasePosition.y = offsetY;
        legBaseGrp.transform.localPosition = legBasePosition;
        legMiddleGrp.transform.localScale = new Vector3(1f, 1f - offsetY + 3, 1f);
    }
}
