/*
 * Pooled task-list row that calls Refresh every CoreUtils.HALF_SECOND while it is active. Activate
 * starts this loop. Deactivate stops it before the row goes back to the pool, so a reused row
 * never runs two loops at once.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;
using DarkTonic.MasterAudio;


public class GameTaskListPanelRowUI : AssetPoolItem
{
    #region Main

    public void Init(int targetTicks)
    {

    }

    /// <summary>
    /// Holds the running loop so Deactivate can stop that loop; it is null whenever no loop runs.
    /// </summary>
    private Coroutine refreshCo;
    public override void Activate()
    {
        base.Activate();
        refreshCo = StartCoroutine(RefreshCo());
    }

    public override void Deactivate()
    {
        // The null check covers a Deactivate call that comes when no loop has started.
        if (refreshCo != null)
        {
            StopCoroutine(refreshCo);
        }
        refreshCo = null;
        base.Deactivate();
    }

    private IEnumerator RefreshCo()
    {
        // The loop ends only when Deactivate stops it.
        while (true)
        {
            Refresh();
            yield return new WaitForSeconds(CoreUtils.HALF_SECOND);
        }
    }

    #endregion

    #region Refresh

    public void Refresh()
    {

    }

    #endregion

    #region Serialized

    public TextMeshProUGUI mainLbl;

    public TextMeshProUGUI progressLbl;

    public int maxWidth;
    public Image widthBar;
    #endregion
}
