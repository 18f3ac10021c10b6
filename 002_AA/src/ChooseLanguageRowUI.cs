/*
 * Displays one language name and reports it through onClick when clicked. Deactivate drops all
 * subscribers, so a pooled row that is reused does not call handlers from its previous use.
 */
using MiroRix.UI;
using System;
using TMPro;
using UnityEngine;

public class ChooseLanguageRowUI : AssetPoolItem
{
    public string language { get; private set; }

    public TMP_Text mainLbl;

    public event Action<string> onClick;

    public void Init(string language)
    {
        this.language = language;
        Refresh();
    }

    public void Refresh()
    {
        mainLbl.text = language;
    }

    public override void Deactivate()
    {
        onClick = null;
        base.Deactivate();
    }

    public void Click()
    {
        onClick?.Invoke(language);
    }
}
