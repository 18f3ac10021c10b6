/*
 * Shows the progress and outcome of a scenario upload in one label. ProcessOpen resets state and
 * hides all buttons. Once the open animation completes, OnOpenComplete asks WorkshopManager to
 * publish the map and starts PublishGame. PublishGame animates dots until the
 * onScenarioPublishComplete handler sets publishComplete, then writes the result text and calls
 * RefreshButtons. The handler is subscribed only between Enable and Disable.
 */
using System.Collections;
using MiroRix.UI;
using I2.Loc;
using Steamworks;
using TMPro;
using UnityEngine;

public class PublishingScenarioWindowParams : WindowParams
{
    public int visibility;
    public ScenarioFile scenarioFile;
    public bool isNew;
    public string changeNotes;

    /// <summary>
    /// Text shown on the label until the dot animation replaces it.
    /// </summary>
    public string message = "Publishing scenario";
}

public class PublishingScenarioWindow : ProjectRomeWindow
{
    public TextMeshProUGUI messageLbl;

    private PublishingScenarioWindowParams param;
    private bool publishComplete;
    private EResult result;
    private bool doesNeedAgreement;
    private ulong workshopPublishedFileId;
    public GameObject openAgreementButtonGrp;
    public GameObject openWorkshopItemPageButtonGrp;
    public GameObject okButtonGameObject;

    private int dotIndex;
    private float dotTimer;

    protected override void Enable()
    {
        base.Enable();
        WorkshopManager.onScenarioPublishComplete += WorkshopManagerOnScenarioPublishComplete;
    }

    protected override void Disable()
    {
        base.Disable();

        WorkshopManager.onScenarioPublishComplete -= WorkshopManagerOnScenarioPublishComplete;
    }

    private void WorkshopManagerOnScenarioPublishComplete(ScenarioFile scenarioFile, ScenarioGame scenarioGame, ulong publishedId, EResult result, bool doesNeedAgreement)
    {
        publishComplete = true;
        this.result = result;
        // The item-page link uses the ID stored on scenarioGame rather than the publishedId
        // argument.
        this.workshopPublishedFileId = scenarioGame.workshopPublishedFileId;
        this.doesNeedAgreement = doesNeedAgreement;
    }

    private IEnumerator PublishGame()
    {

        yield return new WaitForSeconds(0.1f);


        while (publishComplete == false)
        {
            dotTimer += Time.unscaledDeltaTime;
            // Adds a dot every 0.4 unscaled seconds, cycling 1, 2, 3 and then back to none.
            if (dotTimer > 0.4f)
            {
                dotIndex++;
                if (dotIndex > 3)
                    dotIndex = 0;

                dotTimer = 0;
            }

            string dots = LocalizationManager.GetTranslation("PublishingMap");

            for (int i = 0; i < dotIndex; i++)
            {
                dots += ".";
            }

            messageLbl.text = dots;

            yield return null;
        }

        // An OK result shows either the terms warning or the success text, which differs for a new
        // map and an update; any other result shows its EResult name inside the error format.
        if (result == EResult.k_EResultOK)
        {
            if (doesNeedAgreement == true)
            {
                messageLbl.text = LocalizationManager.GetTranslation("MapPublishedTermsWarning");
            }
            else
            {
                messageLbl.text = LocalizationManager.GetTranslation("MapPublished") + "\n\n" + (param.isNew ? LocalizationManager.GetTranslation("MapPublishedNew") : LocalizationManager.GetTranslation("MapPublishedChanges"));
            }
        }
        else
        {
            messageLbl.text = LocalizationManager.GetTranslation("PublishMapError").Format(result.ToString());
        }

        
        // Runs whatever the result was, so the OK button appears even after an error.
        RefreshButtons();
    }

    private void RefreshButtons()
    {
        // The agreement button and the item-page button are shown one at a time, chosen by
        // doesNeedAgreement.
        openAgreementButtonGrp.SetActive(doesNeedAgreement);
        openWorkshopItemPageButtonGrp.SetActive(!doesNeedAgreement);
        okButtonGameObject.SetActive(true);
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        param = parameters as PublishingScenarioWindowParams;

        messageLbl.text = param.message;
        
        publishComplete = false;
        dotIndex = 0;
        dotTimer = 0.0f;
        // Every button stays hidden while publishing, so OK cannot close the window before a
        // result arrives.
        openAgreementButtonGrp.SetActive(false);
        openWorkshopItemPageButtonGrp.SetActive(false);
        okButtonGameObject.SetActive(false);

        return base.ProcessOpen(parameters);
    }

    protected override void OnOpenComplete()
    {
        base.OnOpenComplete();

        ResourceSingleton<WorkshopManager>.Instance.PublishMap(param.scenarioFile, param.visibility, param.changeNotes);

        StartCoroutine(PublishGame());
    }

    public void ClickWorkshopTerms()
    {
        SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/sharedfiles/workshoplegalagreement", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);

        // Opening the terms page is taken as acceptance: the warning becomes the success text, and
        // the buttons switch to the item-page link.
        messageLbl.text = LocalizationManager.GetTranslation("MapPublished") + "\n\n" + (param.isNew ? LocalizationManager.GetTranslation("MapPublishedNew") : LocalizationManager.GetTranslation("MapPublishedChanges"));

        doesNeedAgreement = false;

        RefreshButtons();
    }

    public void ClickWorkshopItemLink()
    {
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/filedetails/?id=" + this.workshopPublishedFileId.ToString(), EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }

    public void ClickOK()
    {
        CloseSelf();
    }
}
