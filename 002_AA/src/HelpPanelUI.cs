using System;
using I2.Loc;
using TMPro;
using UnityEngine;

/// <summary>
/// A small help box a panel opens about itself: the title and text of one help type, read from
/// the translation terms "HelpPanel_{type}_Title" and "HelpPanel_{type}_Text". Closing it hides it
/// and calls the close function given to Init.
/// </summary>
public class HelpPanelUI : MonoBehaviour
{
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI textLbl;

    private Action closeFunc;

    public void Init(Lexicon.HelpType helpType, Action closeFunc)
    {
        this.closeFunc = closeFunc;
        titleLbl.text = LocalizationManager.GetTranslation("HelpPanel_{0}_Title".FormatString(helpType));
        textLbl.text = LocalizationManager.GetTranslation("HelpPanel_{0}_Text".FormatString(helpType));
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The close button.
    /// </summary>
    public void ClickClose()
    {
        gameObject.SetActive(false);
        Action func = closeFunc;
        closeFunc = null;
        func?.Invoke();
    }
}
