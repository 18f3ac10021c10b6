/*
 * Shows an apples object on the picker exactly while the unit carries raw material. The display is
 * refreshed on creation and on UnitToggleRawMaterial events, and the pose is left to the base
 * render.
 */
using UnityEngine;

public class OrchardPickerUnitRender : UnitRender {
    [Header("Custom")]
    public GameObject apples;
    
    #region Custom
    private void RefreshRawMaterials() {
        var u = (OrchardPickerUnit)entity;
        bool isCarrying = u.IsCarryingRawMaterial();
        apples.SetActive(isCarrying);
    }
    #endregion

    #region Callbacks
    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        RefreshRawMaterials();
    }

    public override void Reset() {
        base.Reset();
        // Hides the apples regardless of carrying state; OnCreation sets them again from the unit.
        apples.SetActive(false);
    }
    public override bool ProcessEvent(EntityEvent entityEvent) {
        if (!base.ProcessEvent(entityEvent)) {
            switch (entityEvent.type) {
                case EntityEvent.Type.UnitToggleRawMaterial:
                    RefreshRawMaterials();
                    return true;
            }
            return false;
        }
        return true;
    }
    #endregion
}
