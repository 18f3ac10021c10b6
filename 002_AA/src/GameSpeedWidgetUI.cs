/*
 * Runs the game-speed control: it shows the current speed, enables or disables the increase and
 * decrease buttons, and turns clicks into speed changes. In local play a click changes the speed
 * at once. In networked play a click sends a speed request, and a request event turns on an alert
 * when players' requests differ. InitGame draws once and subscribes to both events, and UnInitGame
 * must unsubscribe them.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

using Sirenix.OdinInspector;

using I2.Loc;
using MiroRix.Network;

public class GameSpeedWidgetUI : BaseMonoBehaviour
{
    /// <summary>
    /// Set to true only by local-mode clicks; networked requests and the dev-tools path leave it
    /// unchanged.
    /// </summary>
    public bool hasChangedGameSpeed { get; private set; }

    #region Serialized

    [BoxGroup("Main", false)]
    public Button decBtn;

    [BoxGroup("Main", false)]
    public UITooltip2UITriggerChangeGameSpeed decChangeGameSpeedTooltip;

    [BoxGroup("Main", false)]
    public Button incBtn;

    [BoxGroup("Main", false)]
    public UITooltip2UITriggerChangeGameSpeed incChangeGameSpeedTooltip;

    [BoxGroup("Main", false)]
    public TextMeshProUGUI mainLbl;

    [BoxGroup("Multiplayer", false)]
    public GameObject multiplayerSpeedRequestAlertGrp;

    #endregion

    public void InitGame()
    {
        // Draws the label and button states before listening, so the widget is correct before the
        // first speed event arrives.
        Refresh();

        GameEventAggregator.Listen(this, "gameSpeedChanged", new System.Action(Refresh));
        GameEventAggregator.Listen(this, "NETWORK_SPEED_REQUESTS_CHANGED", new System.Action(RefreshNetworkSpeedRequests));

        // The mismatch alert stays hidden until the first request event. The button tooltips work
        // only in local play.
        multiplayerSpeedRequestAlertGrp.SetActive(false);
        decChangeGameSpeedTooltip.enabled = Game.instance.networkMode == Game.NetworkMode.LOCAL;
        incChangeGameSpeedTooltip.enabled = Game.instance.networkMode == Game.NetworkMode.LOCAL;
    }

    public void UnInitGame()
    {
        GameEventAggregator.StopListening(this, "gameSpeedChanged");
        GameEventAggregator.StopListening(this, "NETWORK_SPEED_REQUESTS_CHANGED");

    }

    private void RefreshNetworkSpeedRequests()
    {
        // determine if we should indicate that there is a mismatch amongst the speed requests.
        Dictionary<int, int> requestedSpeeds = GameNetworkManager.instance.GetRequestedSpeeds();

        bool isConsensus = true;

        // The same agreement scan as the multiplayer request panel: the first value is the
        // reference, and any different value clears isConsensus. An empty dictionary counts as
        // agreement.
        int checkSpeed = -1;
        foreach (KeyValuePair<int, int> kvp in requestedSpeeds)
        {
            if (checkSpeed == -1)
            {
                // initial set;
                checkSpeed = kvp.Value;
            }
            else
            {
                if (checkSpeed != kvp.Value)
                {
                    isConsensus = false;
                    break;
                }
            }
        }

        multiplayerSpeedRequestAlertGrp.SetActive(!isConsensus);

        // Refresh runs after the alert update, so the buttons match this player's newest requested
        // index.
        Refresh();
    }

    private void Refresh()
    {
        float displaySpeed = CoreManager.instance.GetDisplayGameSpeed();

        // A negative display speed shows the step label and zero shows the paused text. Positive
        // speeds below 1 keep one decimal and others are rounded, so 0.5 shows as x0.5 and 2.6 as
        // x3.
        if (displaySpeed < 0)
        {
            mainLbl.text = "[STEP]";
        }
        else if (displaySpeed == 0)
        {
            mainLbl.text = LocalizationManager.GetTranslation("GameSpeed_Paused");
        }
        else
        {
            mainLbl.text = LocalizationManager.GetTranslation("GameSpeed_Speed") + ": x" + (displaySpeed < 1 ? displaySpeed.ToString("0.0") : Mathf.RoundToInt(displaySpeed).ToString());
        }

        // Networked buttons follow this player's requested speed index, held between 0 and the
        // maximum index. Local buttons follow the actual speed instead.
        if (Game.instance.networkMode == Game.NetworkMode.NETWORKED)
        {
            int speedIndex = GameNetworkManager.instance.GetMyRequestedSpeedIndex();
            Debug.LogFormat("speedIndex: {0}", speedIndex);
            decBtn.interactable = speedIndex > 0;
            incBtn.interactable = speedIndex < CoreManager.instance.GetMaxGameSpeedIndex();
        }
        else
        {
            decBtn.interactable = (displaySpeed > 0);
            incBtn.interactable = !CoreManager.instance.IsMaxGameSpeed();
        }
    }

    public void ClickIncSpeed()
    {

        // The networked request asks for the current game speed index plus one, not the requested
        // index that Refresh uses for the buttons. With dev tools on and shift held, the speed
        // changes directly through ChangeGameSpeed with a true second argument.
        if (Game.instance.networkMode == Game.NetworkMode.LOCAL)
        {
            CoreManager.instance.ChangeGameSpeed(1);
            hasChangedGameSpeed = true;
        }
        else if (Game.instance.networkMode == Game.NetworkMode.NETWORKED)
        {
            if (ResourceSingleton<DevTools>.Instance.isOn && ResourceSingleton<DevTools>.Instance.IsShift())
            {
                CoreManager.instance.ChangeGameSpeed(1, true);
            }
            else
            {
                GameNetworkManager.instance.SendSpeedRequest(CoreManager.instance.GetGameSpeedIndex() + 1, 1);
            }
        }
    }

    public void ClickDecSpeed()
    {
        // Works like ClickIncSpeed with -1 in place of +1, in both local and networked play.
        if (Game.instance.networkMode == Game.NetworkMode.LOCAL)
        {
            CoreManager.instance.ChangeGameSpeed(-1);
            hasChangedGameSpeed = true;
        }
        else if (Game.instance.networkMode == Game.NetworkMode.NETWORKED)
        {
            if (ResourceSingleton<DevTools>.Instance.isOn && ResourceSingleton<DevTools>.Instance.IsShift())
            {
                CoreManager.instance.ChangeGameSpeed(-1, true);
            }
            else
            {
                GameNetworkManager.instance.SendSpeedRequest(CoreManager.instance.GetGameSpeedIndex() - 1, -1);
            }
        }
    }
}
