/*
 * Credits screen: closing routes back to the menu that fits the current mode, and each team button
 * opens an external profile page through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using MiroRix.UI;

public class CreditsWindow : ProjectRomeWindow
{
  protected override void OnRightClick()
  {
    ClickClose();
  }

  public void ClickClose()
  {
    // In-game is checked before the scenario editor, so the game menu wins if both report true;
    // outside either mode the main menu opens.
    if (CoreManager.instance.IsInGame())
    {
      WindowManager.instance.OpenWindow<GameMenuWindow>();
    }
    else if (CoreManager.instance.IsInScenarioEditor())
    {
      WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
    }
    else
    {
      WindowManager.instance.OpenWindow<MainMenuWindow>();
    }
  }

  public void ClickRich()
  {
    Application.OpenURL("http://twitter.com/examplecreditsone");
  }

  public void ClickJoe()
  {
    Application.OpenURL("http://twitter.com/examplecreditstwo");
  }

  public void ClickNick()
  {
    Application.OpenURL("http://twitter.com/examplecreditstwo");
  }

  public void ClickSam()
  {
    Application.OpenURL("http://twitter.com/examplecreditsthree");
  }

  public void ClickChris()
  {
    Application.OpenURL("http://twitter.com/examplecreditstwo");
  }
}
