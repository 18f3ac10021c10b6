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

    private int targetTicks;

    public void Init(int targetTicks)
    {
        this.targetTicks = targetTicks;
        mainLbl.text = targetTicks.FormatGameTimeRoundedWordy();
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

    /// <summary>
    /// The game time against the target: the time played (at most the target) and a bar that is
    /// full once the target is reached; a target of 0 reads as reached.
    /// </summary>
    public void Refresh()
    {
        int amount = Mathf.Min(Game.instance.gameTick, targetTicks);
        float progress = targetTicks > 0 ? (float)amount / targetTicks : 1.0f;
        progressLbl.text = amount.FormatGameTimeShort();

        var tempVector2 = widthBar.rectTransform.offsetMax;
        tempVector2.x = -maxWidth + maxWidth * progress;
        widthBar.rectTransform.offsetMax = tempVector2;
    }

    #endregion

    #region Serialized

    public TextMeshProUGUI mainLbl;

    public TextMeshProUGUI progressLbl;

    public int maxWidth;
    public Image widthBar;
    #endregion
}
