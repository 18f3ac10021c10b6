/*
 * Asks the player for a game id and joins that game. A blank entry shows an error message.
 * Otherwise the id is trimmed, and a close function is set that opens the downloading window with
 * the coop campaign join source; the window then closes itself. Enter or keypad Enter acts like
 * the join button, but only while this window is enabled and is the current window.
 */
using MiroRix.UI;
using I2.Loc;
using System.Collections;
using TMPro;
using UnityEngine;

public class JoinMultiplayerGameWindow : ProjectRomeWindow
{
    public TMP_InputField   nameIpt;
    public GameObject       errorGrp;
    public TextMeshProUGUI  errorLbl;

    void DoJoin()
    {
        string id = nameIpt.text.Trim();

        if (id.Length == 0)
        {
            errorGrp.SetActive(true);
            errorLbl.text = LocalizationManager.GetTranslation("MP_EnterPassword");
            return;
        }

        // The downloading window opens from the close function, after this window has closed.
        SetCloseFunc(() => {

            WindowManager.instance.OpenWindow<JoinMultiplayerDownloadingWindow>(new JoinMultiplayerDownloadingWindowParams()
            {
                gameId = id,
                joinSource = MultiplayerManager.JoinSource.CoopCampaign1
            });

        });

        CloseSelf();

        
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // Hides any error left over from an earlier attempt.
        errorGrp.SetActive(false);

        return base.ProcessOpen(parameters);
    }

    protected override void Update()
    {
        base.Update();

        if (isEnabled && WindowManager.instance.GetCurrentWindow() == this)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                DoJoin();
            }
        }
    }

    public void ClickJoin()
    {
        DoJoin();
    }

    public void ClickClose()
    {
        CloseSelf();
    }
}
