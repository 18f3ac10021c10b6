/*
 * Open arguments for withdrawing a published scenario file from the workshop.
 */
using MiroRix;
using MiroRix.UI;
using UnityEngine;
using Steamworks;
using TMPro;

public class UnpublishingScenarioWindowParams : WindowParams
{
    public ulong publishedFileId;
    public ScenarioFile scenarioFile;
    public string message = "Unpublishing scenario";
}
