using MiroRix.UI;
using UnityEngine;

/// <summary>
/// Points the player at the feature board and the community server for feedback. Back returns
/// to the options.
/// </summary>
public class FeedbackWindow : ProjectRomeWindow
{
    public void ClickFeatureBoard()
    {
        Application.OpenURL("https://features.example/");
    }

    public void ClickDiscord()
    {
        Application.OpenURL("https://community.example/invite");
    }

    protected override void OnRightClick()
    {
        ClickBack();
    }

    public void ClickBack()
    {
        WindowManager.instance.OpenWindow<OptionsWindow>();
    }
}
