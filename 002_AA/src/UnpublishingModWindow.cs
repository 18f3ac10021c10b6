/*
 * Asks the workshop to withdraw a published mod and shows progress until the result arrives. The
 * window listens to WorkshopManager.onModUnpublishComplete while enabled. Once opening completes,
 * it sends the request and starts a coroutine that animates dots on the message until the callback
 * sets publishComplete. It then shows success or the name of the Steam EResult and reveals the OK
 * button, which closes the window.
 */
using System.Collections;
using MiroRix;
using MiroRix.UI;
using UnityEngine;
using Steamworks;
using TMPro;

public class UnpublishingModWindowParams : WindowParams
{
    public ulong publishedFileId;
    public ModEntry modEntry;
    public string message = "Unpublishing mod";
}

public class UnpublishingModWindow : ProjectRomeWindow
{
    public TextMeshProUGUI messageLbl;

    private UnpublishingModWindowParams param;
    /// <summary>
    /// Set by the completion callback and polled every frame by the coroutine; it is reset on each
    /// open.
    /// </summary>
    private bool publishComplete = false;
    private EResult result;

    public GameObject okButtonGameObject;

    private int dotIndex;
    private float dotTimer;

    protected override void Enable()
    {
        base.Enable();
        WorkshopManager.onModUnpublishComplete += WorkshopManagerOnScenarioUnpublishComplete;
    }

    protected override void Disable()
    {
        base.Disable();
        WorkshopManager.onModUnpublishComplete -= WorkshopManagerOnScenarioUnpublishComplete;
    }

    /// <summary>
    /// Lets the mod entry record the withdrawal, then hands the result to the waiting coroutine.
    /// </summary>
    private void WorkshopManagerOnScenarioUnpublishComplete(ModEntry modEntry, ulong publishedId, EResult result)
    {
        modEntry.OnUnpublish();
        publishComplete = true;
        this.result = result;
    }

    private IEnumerator UnpublishGame()
    {
        yield return new WaitForSeconds(0.1f);

        while (!publishComplete)
        {

            dotTimer += Time.unscaledDeltaTime;
            // Adds a dot after each 0.4 s of unscaled time and wraps after three, so the text
            // cycles from no dots to three dots roughly every 1.6 s.
            if (dotTimer > 0.4f)
            {
                dotIndex++;
                if (dotIndex > 3) dotIndex = 0;
                dotTimer = 0;
            }
            // Rebuilt from the fixed phrase every frame, so after the first frame the label no
            // longer shows param.message.
            string str = messageLbl.text = "Unpublishing mod";
            for (int i = 0; i < dotIndex; i++)
                str += ".";
            messageLbl.text = str;
            yield return null;
        }


        if (result == EResult.k_EResultOK)
        {
            messageLbl.text = "Mod Unpublished!";
        }
        else
        {
            messageLbl.text = "Couldn't unpublish mod - " + result.ToString();
        }
        okButtonGameObject.SetActive(true);
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        param = parameters as UnpublishingModWindowParams;
        messageLbl.text = param.message;
        publishComplete = false;
        dotIndex = 0;
        dotTimer = 0f;

        okButtonGameObject.SetActive(false);
        return base.ProcessOpen(parameters);
    }

    protected override void OnOpenComplete()
    {
        base.OnOpenComplete();
        // The request is sent before the coroutine starts.
        ResourceSingleton<WorkshopManager>.Instance.UnpublishMod(param.modEntry, param.publishedFileId);
        StartCoroutine(UnpublishGame());
    }

    public void ClickOK()
    {
        CloseSelf();
    }
    
}
