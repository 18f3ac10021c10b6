/*
 * Pooled row listing one active mod, with a workshop or local badge chosen by the original type
 * passed in, not by the entry itself; any other type shows neither badge.
 */
using TMPro;
using UnityEngine;

public class HostMultiplayerActiveModRowUI : AssetPoolItem
{
    public GameObject workshopGrp;
    public GameObject localGrp;
    public TextMeshProUGUI titleTxt;
    
    public void Init(ModEntry modEntry, ModEntry.Type origModEntryType)
    {
        workshopGrp.SetActive(origModEntryType == ModEntry.Type.Workshop);
        localGrp.SetActive(origModEntryType == ModEntry.Type.Local);
        titleTxt.text = modEntry.metaData.title;
    }
    
    public override void Deactivate()
    {
        base.Deactivate();
    }
}
