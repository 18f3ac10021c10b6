/*
 * Toggle for one terrain type in a paint menu. Init stores the id and labels it with the enum
 * member's name from ToString, not a localized name, then activates it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

using Sirenix.OdinInspector;

using I2.Loc;



public class GameSubMenuGodPaintTerrainIcon : BaseMonoBehaviour
{

    #region Serialized

    [BoxGroup("Main", false)]
    public Toggle mainTgl;

    [BoxGroup("Main", false)]
    public TextMeshProUGUI mainLbl;

    #endregion

    #region Main

    public TerrainId TerrainId { get; private set; }
    public void Init(TerrainId terrainId)
    {
        this.TerrainId = terrainId;

        mainLbl.text = terrainId.ToString();

        gameObject.SetActive(true);
    }

    #endregion

    #region Events


    #endregion

}
