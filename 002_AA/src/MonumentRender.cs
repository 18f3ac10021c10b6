/*
 * On creation, shows the optional presents group only when isXmas is set in ProjectRomeSettings;
 * without that group nothing changes.
 */
using UnityEngine;

public class MonumentRender : BuildingRender {
    public GameObject xmasPresentsGrp;

    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        if (xmasPresentsGrp != null) {
            xmasPresentsGrp.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.isXmas);
        }
    }
}
