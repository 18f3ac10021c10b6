using System.Collections;
using MiroRix.UI;
using UnityEngine.UI;

/// <summary>
/// Overlay over a running sandbox game that changes the sandbox rules that can change mid-game:
/// free resource creation and unrestricted elevated rail. A change applies at once and is kept in
/// the game's sandbox settings.
/// </summary>
public class EditSandboxWindow : ProjectRomeWindow
{
    public Toggle freeResourceCreationTgl;
    public Toggle unrestrictedElevatedRailTgl;

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // Set before the listeners can act on them: the handlers only copy the value back.
        freeResourceCreationTgl.isOn = Game.instance.isFreeResourceCreation;
        unrestrictedElevatedRailTgl.isOn = Game.instance.isElevatedRailUnrestricted;
        return base.ProcessOpen(parameters);
    }

    protected override void OnRightClick()
    {
        CloseSelf();
    }

    public void ClickClose()
    {
        CloseSelf();
    }

    public void ClickFreeResourceCreation(bool isOn)
    {
        Game.instance.isFreeResourceCreation = isOn;
        if (Game.instance.sandboxGameSettings != null)
        {
            Game.instance.sandboxGameSettings.freeResourceCreation = isOn ? GameSettingFreeResourceCreation.ON : GameSettingFreeResourceCreation.OFF;
        }
    }

    public void ClickUnrestrictedElevatedRail(bool isOn)
    {
        Game.instance.isElevatedRailUnrestricted = isOn;
        if (Game.instance.sandboxGameSettings != null)
        {
            Game.instance.sandboxGameSettings.unrestrictedElevatedRail = isOn ? GameSettingUnrestrictedElevatedRail.ON : GameSettingUnrestrictedElevatedRail.OFF;
        }
    }
}
