/*
 * Workshop tester intro: one button opens a community group page in the Steam overlay, another the
 * custom scenarios window.
 */
using MiroRix.UI;
using Steamworks;

public class WorkshopTesterIntroWindow : ProjectRomeWindow
{
    public void ClickOpenGroup()
    {
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/groups/examplegroup");
    }
    
    public void ClickOk()
    {
        WindowManager.instance.OpenWindow<CustomScenariosWindow>();
    }
}
