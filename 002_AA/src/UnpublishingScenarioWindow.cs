/*
 * Shows progress while a Steam Workshop map is unpublished, then shows the outcome. ProcessOpen
 * resets the state and hides OK, and OnOpenComplete starts the unpublish and a coroutine. The
 * coroutine polls a flag that the WorkshopManager completion event sets, along with the result
 * code.
 */
using System.Collections;
using MiroRix.UI;
using Steamworks;
using TMPro;
using UnityEngine;

public class UnpublishingScenarioWindow : ProjectRomeWindow
{
    public TextMeshProUGUI messageLbl;

    private UnpublishingScenarioWindowParams param;
    private bool publishComplete;
    private Steamworks.EResult result;
    public GameObject okButtonGameObject;
    private int dotIndex;
    private float dotTimer;

    protected override void Enable()
    {
        base.Enable();
        // Subscribed only while enabled; Disable removes the handler so a closed window is not
        // called.
        WorkshopManager.onScenarioUnpublishComplete += WorkshopManagerOnScenarioUnpublishComplete;
    }

    protected override void Disable()
    {
        base.Disable();
        WorkshopManager.onScenarioUnpublishComplete -= WorkshopManagerOnScenarioUnpublishComplete;
    }

    private void WorkshopManagerOnScenarioUnpublishComplete(ScenarioFile scenarioFile, ScenarioGame scenarioGame, ulong publishedId, EResult result)
    {
        publishComplete = true;
        this.result = result;
    }

    private IEnumerator UnpublishGame()
    {
        yield return new WaitForSeconds(0.1f);
        // The dots advance every 0.4 s of unscaled time, so they keep moving while the game is
        // paused. They cycle 0, 1, 2, 3, 0, and at dotIndex 3 the label reads "Unpublishing
        // map...".
        while (!publishComplete)
        {
            dotTimer += Time.unscaledDeltaTime;
            if (dotTimer > .4f)
            {
                dotIndex++;
                if (dotIndex > 3)
                {
                    dotIndex = 0;
                }
                dotTimer = 0;
            }
            string msg = messageLbl.text = "Unpublishing map";
            for (int i = 0; i < dotIndex; i++)
            {
                msg += ".";
            }
            messageLbl.text = msg;
            yield return null;
        }

        // Any result other than OK shows the enum name after the message. OK stays hidden until
        // here, so the window cannot be closed mid-unpublish.
        if (result == EResult.k_EResultOK)
        {
            messageLbl.text = "Map Unpublished!";
        }
        else
        {
            messageLbl.text = "Couldn't unpublish map - " + result;
        }
        okButtonGameObject.SetActive(true);
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        param = parameters as UnpublishingScenarioWindowParams;
        messageLbl.text = param.message;
        {
            publishComplete = false;
            dotIndex = 0;
            dotTimer = 0;
            okButtonGameObject.SetActive(false);
            return base.ProcessOpen(parameters);
        }
    }

    protected override void OnOpenComplete()
    {
        base.OnOpenComplete();
        WorkshopManager workshopManager = ResourceSingleton<WorkshopManager>.Instance;

        workshopManager.UnpublishMap(param.scenarioFile, param.publishedFileId);

        StartCoroutine(UnpublishGame());
    }

    public void ClickOK()
    {
        CloseSelf();
    }
}
