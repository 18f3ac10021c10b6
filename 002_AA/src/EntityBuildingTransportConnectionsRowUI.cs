/*
 * Shows one pooled row for a transport connection, naming either a target building or a flag with
 * its icon. The row stores the connection, the source building and the target, and raises onClick
 * with itself when the go-to button is pressed. ChangedSelected shows the highlight. Deactivate
 * clears the references, the highlight and all onClick subscribers, so a reused row carries
 * nothing over.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EntityBuildingTransportConnectionsRowUI : AssetPoolItem {
    public GameObject selectedGrp;
    public Image iconImg;
    public TextMeshProUGUI titleLbl;
    
    private List<InWorldEntityOverlayBaseUI> icons = new List<InWorldEntityOverlayBaseUI>();

    public TransportConnection transportConnection { get; private set; }
    public Building sourceBuilding { get; private set; }
    public Building building { get; private set; }
    public Flag flag { get; private set; }
    public Transform iconHolderTfm;

    public event Action<EntityBuildingTransportConnectionsRowUI> onClick;
    
    public void Init(TransportConnection connection, Building sourceBuilding, Building building, Flag flag) {
        this.transportConnection = connection;
        this.sourceBuilding = sourceBuilding;
        this.building = building;
        this.flag = flag;
        
        // A building takes precedence over a flag; if both are null, the icon and title keep their
        // previous content. With DevTools on, the uid is appended, as in "Farm [42]".
        if (building != null) {
            iconImg.gameObject.SetActive(true);
            iconImg.sprite = IconManager.instance.GetSpriteIcon(building.typeId, building.age);
            titleLbl.text = building.GetName() + (ResourceSingleton<DevTools>.Instance.isOn ? (" [" + building.uid.ToString() + "]") : "");
        } else if (flag != null) {
            iconImg.gameObject.SetActive(true);
            iconImg.sprite = IconManager.instance.GetSpriteIcon(flag.typeId);
            titleLbl.text = flag.GetName() + (ResourceSingleton<DevTools>.Instance.isOn ? (" [" + flag.uid.ToString() + "]") : "");
        }
    }

    public override void Activate() {
        base.Activate();
    }

    public override void Deactivate() {
        selectedGrp.SetActive(false);
        transportConnection = null;
        sourceBuilding = null;
        building = null;
        flag = null;
        // Drops every subscriber, so listeners from an earlier use are not called after reuse.
        onClick = null;
        base.Deactivate();
    }

    public void ChangedSelected(bool isOn) {
        selectedGrp.SetActive(isOn);
    }

    public void ClickGoTo() {
        onClick?.Invoke(this);
    }
}
