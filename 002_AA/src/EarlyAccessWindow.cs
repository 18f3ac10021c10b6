/*
 * Early-access notice: OK returns to the main menu, and the two other buttons open external
 * community pages in the system browser.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using MiroRix.UI;

public class EarlyAccessWindow : ProjectRomeWindow
{
  public TextMeshProUGUI titleLbl;
  public TextMeshProUGUI mainLbl;

  public void ClickOk()
  {
    WindowManager.instance.OpenWindow<MainMenuWindow>();
  }

  public void ClickTrello()
  {
    Application.OpenURL("https://trello.com/b/EXAMPLE_BOARD_ID");
  }

  public void ClickDiscord()
  {
    Application.OpenURL("https://discord.gg/EXAMPLE_INVITE");
  }
}
