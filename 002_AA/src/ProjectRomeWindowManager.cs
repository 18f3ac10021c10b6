/*
 * Each time the number of open windows changes, keyboard input and camera control go to the game
 * only when no window is open, and are taken away while one or more are open. Either manager is
 * skipped if its instance is null.
 */
using MiroRix.UI;

public class ProjectRomeWindowManager : WindowManager
{  
    protected override void OnWindowCountChanged()
    {
        base.OnWindowCountChanged();

        if(InputManager.instance != null)
        {
            if(currentWindowCount == 0)
            {
                InputManager.instance.areKeysAvailable = true;
            }
            else
            {
                InputManager.instance.areKeysAvailable = false;
            }
        }

        if (CameraManager.instance != null)
        {
            if (currentWindowCount == 0)
            {
                CameraManager.instance.SetEnabled(true);
            }
            else
            {
                CameraManager.instance.SetEnabled(false);
            }
        }
    }
}
