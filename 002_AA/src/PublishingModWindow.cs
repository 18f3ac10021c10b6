/*
 * Shows the progress and outcome of a mod upload. ProcessOpen resets state and hides the result
 * groups. Once the open animation completes, OnOpenComplete asks WorkshopManager to publish and
 * starts PublishGame, which animates dots until the onModPublishComplete handler sets
 * publishComplete. RefreshContent then shows the success, agreement-needed or error group. The
 * handler is subscribed only between Enable and Disable.
 */
using System.Collections;
using MiroRix.UI;
using I2.Loc;
using Steamworks;
using TMPro;
using UnityEngine;

public class PublishingModWindowParams : WindowParams
{
    public int visibility;
    public ModEntry modEntry;
    public bool isNew;
    public string changeNotes;

    /// <summary>
    /// Text shown on the label until the dot animation replaces it.
    /// </summary>
    public string message = "Publishing mod";
}

public class PublishingModWindow : ProjectRomeWindow
{
    public TextMeshProUGUI messageLbl;
    public GameObject publishAgreementNeededGrp;
    public GameObject publishOkGrp;
    public TextMeshProUGUI publishOkMessageLbl;
    public GameObject publishErrorGrp;
    public TextMeshProUGUI publishErrorMessageLbl;

    private PublishingModWindowParams param;
    private bool publishComplete;
    private EResult result;
    private bool doesNeedAgreement;
    private ulong publishedItemId;
    private int dotIndex;
    private float dotTimer;

    protected override void Enable()
    {
        base.Enable();
        // Paired with the removal in Disable, so a disabled window receives no publish results.
        WorkshopManager.onModPublishComplete += WorkshopManagerOnScenarioPublishComplete;
    }

    protected override void Disable()
    {
        base.Disable();

        WorkshopManager.onModPublishComplete -= WorkshopManagerOnScenarioPublishComplete;
    }

    private void WorkshopManagerOnScenarioPublishComplete(ModEntry modEntry, ulong publishedItemId, EResult result, bool doesNeedAgreement)
    {
        // Only records the outcome; the PublishGame loop sees publishComplete on its next frame
        // and updates the UI.
        publishComplete = true;
        this.result = result;
        this.publishedItemId = publishedItemId;
        this.doesNeedAgreement = doesNeedAgreement;
    }

    private IEnumerator PublishGame()
    {

        yield return new WaitForSeconds(0.1f);


        while (publishComplete == false)
        {
            dotTimer += Time.unscaledDeltaTime;
            // Adds a dot every 0.4 unscaled seconds, cycling 1, 2, 3 and then back to none, so the
            // count runs from 0 to 3.
            if (dotTimer > 0.4f)
            {
                dotIndex++;
                if (dotIndex > 3)
                    dotIndex = 0;

                dotTimer = 0;
            }

            string dots = LocalizationManager.GetTranslation("PublishingMod");

            for (int i = 0; i < dotIndex; i++)
            {
                dots += ".";
            }

            messageLbl.text = dots;

            yield return null;
        }

        RefreshContent();
        
    }

    private void RefreshContent()
    {
        
        // All groups are hidden first, so at most one result group is left showing below. The
        // plain message stays visible only while result is k_EResultNone.
        messageLbl.gameObject.SetActive(result == EResult.k_EResultNone);
        publishOkGrp.SetActive(false);
        publishAgreementNeededGrp.SetActive(false);
        publishErrorGrp.SetActive(false);

        if (result == EResult.k_EResultOK)
        {
            // An OK result shows either the agreement group or the success group, never both.
            publishAgreementNeededGrp.SetActive(doesNeedAgreement);
            publishOkGrp.SetActive(!doesNeedAgreement);

            if(doesNeedAgreement == false)
            {
                publishOkMessageLbl.text = LocalizationManager.GetTranslation("ModPublished") + "\n\n" + (param.isNew ? LocalizationManager.GetTranslation("ModPublishedNew") : LocalizationManager.GetTranslation("ModPublishedChanges"));
            }
        }
        else
        {
            // The name of the EResult value is filled into the translated error format.
            publishErrorMessageLbl.text = LocalizationManager.GetTranslation("PublishModError").Format(result.ToString());
            publishErrorGrp.SetActive(true);
        }
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // The parameters must be PublishingModWindowParams; param is read again when publishing
        // starts and when the success text is built.
        param = parameters as PublishingModWindowParams;

        messageLbl.text = param.message;
        
        // Reset here so that reopening the window does not show the previous publish's result or
        // dot position.
        publishComplete = false;
        dotIndex = 0;
        dotTimer = 0.0f;
        publishAgreementNeededGrp.SetActive(false);
        publishOkGrp.SetActive(false);
        publishErrorGrp.SetActive(false);

        return base.ProcessOpen(parameters);
    }

    protected override void OnOpenComplete()
    {
        base.OnOpenComplete();

        // Publishing starts only after the open animation has finished; PublishGame then polls for
        // the result once per frame.
        ResourceSingleton<WorkshopManager>.Instance.PublishMod(param.modEntry, param.visibility, param.changeNotes);

        StartCoroutine(PublishGame());
    }

    public void ClickWorkshopTerms()
    {
        SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/sharedfiles/workshoplegalagreement", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);

        // Opening the agreement page is taken as consent, so the redraw shows the success group.
        doesNeedAgreement = false;

        RefreshContent();
    }

    public void ClickOpenInSteamWorkshop()
    {
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/filedetails/?id=" + this.publishedItemId.ToString(), EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }

    public void ClickOK()
    {
        CloseSelf();
    }
}
