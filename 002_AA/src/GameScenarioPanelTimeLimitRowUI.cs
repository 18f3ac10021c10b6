/*
 * Time-limit row that compares the current game tick with a target tick count. Init writes the
 * rounded, wordy time label and starts a coroutine on CoreManager that calls Refresh every half
 * second. Close stops that coroutine. Because the coroutine runs on CoreManager rather than on
 * this object, it keeps running while this row is inactive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioPanelTimeLimitRowUI : BaseMonoBehaviour
{
    public TextMeshProUGUI mainLbl;
    public GameObject progressGrp;
    public Image widthBar;

    public GameObject completeGrp;
    public int maxWidth;

    private int targetTicks;

    private Coroutine refreshCo;

    public void Init(int targetTicks)
    {
        mainLbl.text = targetTicks.FormatGameTimeRoundedWordy();
        this.targetTicks = targetTicks;

        // Stopping any earlier coroutine ensures that a repeated Init leaves only one refresh loop
        // running.
        if (refreshCo != null)
        {
            CoreManager.instance.StopCoroutine(refreshCo);
        }
        refreshCo = CoreManager.instance.StartCoroutine(RefreshCo());
    }
    public void Close()
    {
        if (refreshCo != null)
        {
            CoreManager.instance.StopCoroutine(refreshCo);
        }
        // Nulling the handle lets a later Init or Close skip the stop call.
        refreshCo = null;
    }
    IEnumerator RefreshCo()
    {
        while (true)
        {
            Refresh();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void Refresh()
    {
        int amount = Game.instance.gameTick;

        // Progress starts at 1 and is reduced only while the tick is below the target. Example:
        // 300 of 1200 ticks gives 0.25. A target of 0 never divides and reads as complete.
        float progress = 1.0f;
        if (amount < targetTicks)
        {
            progress = (float)amount / (float)targetTicks;
        }
        else if (amount > targetTicks)
        {
            amount = targetTicks;
        }

        if (progress >= 1.0f)
        {
            progressGrp.SetActive(false);
            completeGrp.SetActive(true);
        }
        else
        {
            progressGrp.SetActive(true);
            completeGrp.SetActive(false);
        }

        // Unlike the storage row, the bar is also set when complete; progress 1 gives offsetMax.x
        // = 0, the full width.
        var tempVector2 = widthBar.rectTransform.offsetMax;
        tempVector2.x = -maxWidth + maxWidth * progress;
        widthBar.rectTransform.offsetMax = tempVector2;
    }
}
