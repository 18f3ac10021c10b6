/*
 * Shows the game clock and an optional tick counter. With a tick limit the label counts down the
 * ticks left; without one it shows the elapsed time. The tick group's visibility follows the user
 * setting, at start and through an event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;
using Sirenix.OdinInspector;

public class GameTimeWidgetUI : BaseMonoBehaviour
{
    private int lastDay = -1;

    #region Serialized
    [UnityEngine.Serialization.FormerlySerializedAs("remainingLbl"), BoxGroup("Main", false)]
    public GameObject remainingGrp;

    [BoxGroup("Main", false)]
    public TextMeshProUGUI mainLbl;

    [BoxGroup("Ticks", false)]
    public GameObject tickGrp;

    [BoxGroup("Ticks", false)]
    public TextMeshProUGUI tickLbl;


    #endregion

    #region Main

    private bool isTimeLimit;
    public void InitGame()
    {
        GameEventAggregator.Listen<bool>(this, "TICK_DISPLAYED_CHANGED", OnTickDisplayChanged);

        // A limit of int.MaxValue means the game has no time limit, and only then is the
        // remaining-time group hidden.
        isTimeLimit = Game.instance.gameTickLimit != int.MaxValue;
        remainingGrp.SetActive(isTimeLimit);
        // Applies the user's stored setting now; later changes come in through the
        // TICK_DISPLAYED_CHANGED event.
        OnTickDisplayChanged(ProjectRomeUser.me.isTickDisplayed);
    }

    private void OnTickDisplayChanged(bool isOn)
    {
        tickGrp.SetActive(isOn);
    }

    public void Refresh()
    {
        int myTick = Game.instance.gameTick;

        if (isTimeLimit)
        {
            mainLbl.text = (Game.instance.gameTickLimit - myTick).FormatGameTimeRoundedWordy();
        }
        else
        {
            // The label is rewritten only when myTick % 1800 differs from the stored value. Tick
            // 3605 gives 5, so a second call at tick 3605 skips the rewrite.
            int currentTimeOfDay = myTick % 1800;
            if (currentTimeOfDay != lastDay)
            {
                mainLbl.text = myTick.FormatGameTimeRoundedWordy();
                lastDay = currentTimeOfDay;
            }
        }
    }

    public void RefreshTick()
    {
        tickLbl.text = Game.instance.gameTick.ToString();
    }

    #endregion
}
