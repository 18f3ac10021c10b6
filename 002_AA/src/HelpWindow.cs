/*
 * Shows localized help topics. The left column has one pooled toggle row per Category, and the
 * content column is built from contentDict as pooled header, text and image rows for the selected
 * category. Opening draws the categories and selects GettingStarted. A row's onToggle or
 * ClickCategory then calls RefreshContent, which returns the previous content rows to the pool
 * before drawing new ones. Closing returns all rows to the pool and reopens the menu that fits the
 * current game state.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HelpWindow : ProjectRomeWindow
{
    /// <summary>
    /// The int value of each member forms the localization keys, so GettingStarted is 0 and
    /// Research is 4; reordering members changes which translations are read.
    /// </summary>
    public enum Category
    {
        GettingStarted,
        RoadsAndPaths,
        UnderstandingEnergy,
        TerritoryAndMap,
        Research,
    }
    
    public ToggleGroup categoryToggleGrp;
    public Transform categoryHolderTfm;
    public TextMeshProUGUI titleLbl;
    public Transform contentHolderTfm;

    // Values below 100 add a header row (only when its translation is not empty) and a text row.
    // Values of 100 and above add the image "UI/Help/help_{value}".
    private Dictionary<Category, List<int>> contentDict = new Dictionary<Category, List<int>>
    {
        {Category.GettingStarted, new List<int>{0, 1, 2}},
        {Category.RoadsAndPaths, new List<int>{0, 1, 2, 3, 4, 5, 6, 7, 8, 101}}
    };

    /// <summary>
    /// Filled by DrawCategories and emptied together with the pool; ProcessOpen reads the
    /// GettingStarted entry, so the categories must be drawn first.
    /// </summary>
    private Dictionary<Category, HelpWindowCategoryRowUI> categoryRowDicts = new Dictionary<Category, HelpWindowCategoryRowUI>();
    
    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        DrawCategories();
        categoryRowDicts[Category.GettingStarted].mainTgl.isOn = true;
        return base.ProcessOpen(parameters);
    }

    protected override IEnumerator ProcessClose()
    {
        ClearCategories();
        ClearContent();
        return base.ProcessClose();
    }

    private void ClearCategories()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<HelpWindowCategoryRowUI>();
        categoryRowDicts.Clear();
    }
    
    private void DrawCategories()
    {
        // Returns earlier rows to the pool first, so reopening the window does not leave a second
        // set of category rows.
        ClearCategories();
        foreach (var category in EnumUtil.GetValues<Category>())
        {
            var rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HelpWindowCategoryRowUI>();
            rowUI.Init(category, categoryToggleGrp);
            // HelpWindowCategoryRowUI.Deactivate sets onToggle to null, which drops this handler
            // when the row is deactivated.
            rowUI.onToggle += RowUIOnonToggle;
            rowUI.mainLbl.text = LocalizationManager.GetTranslation("Help_{0}_Title".FormatString((int)category));
            rowUI.Activate(categoryHolderTfm, true);
            categoryRowDicts[category] = rowUI;
        }
    }
    
    private void RowUIOnonToggle(Category category)
    {
        RefreshContent(category);
    }

    private void ClearContent()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<HelpWindowContentsImageRowUI>();
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<HelpWindowContentsHeaderRowUI>();
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<HelpWindowContentsTextRowUI>();
    }

    private void RefreshContent(Category category)
    {
        ClearContent();
        titleLbl.text = LocalizationManager.GetTranslation("Help_{0}_Title".FormatString((int)category));
        // Categories without an entry, here UnderstandingEnergy, TerritoryAndMap and Research,
        // show only the title.
        if (!contentDict.TryGetValue(category, out var rows))
        {
            return;
        }
        foreach (var i in rows)
        {
            // Example for RoadsAndPaths (1): row 3 reads keys Help_1_Header3 and Help_1_Content3,
            // while 101 loads UI/Help/help_101.
            if (i < 100)
            {
                // Header
                var header = LocalizationManager.GetTranslation("Help_{0}_Header{1}".FormatString((int)category, i));
                // An empty header translation skips only the header row; the text row is always
                // added, even when its translation is empty.
                if (!string.IsNullOrEmpty(header))
                {
                    var headerRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HelpWindowContentsHeaderRowUI>();
                    headerRowUI.contentLbl.text = header;
                    headerRowUI.Activate(contentHolderTfm, true);
                }
                // Text
                var text = LocalizationManager.GetTranslation("Help_{0}_Content{1}".FormatString((int)category, i));
                var textRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HelpWindowContentsTextRowUI>();
                textRowUI.contentLbl.text = text;
                textRowUI.Activate(contentHolderTfm, true);
            }
            else
            {
                var imageRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HelpWindowContentsImageRowUI>();
                var texture = Resources.Load<Texture2D>("UI/Help/help_{0}".FormatString(i));
                imageRowUI.contentImg.texture = texture;
                // The layout element takes the texture's pixel size as its minimum, so the image
                // is shown at no less than its native size.
                imageRowUI.contentImg.GetComponent<LayoutElement>().minWidth = texture.width;
                imageRowUI.contentImg.GetComponent<LayoutElement>().minHeight = texture.height;
                imageRowUI.Activate(contentHolderTfm, true);
            }
        }
    }
    
    /// <summary>
    /// Picks the window to return to: the game menu in a match, the scenario menu in the editor,
    /// otherwise the main menu.
    /// </summary>
    private void DoClose()
    {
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
    
    protected override void OnRightClick()
    {
        DoClose();
    }
    
    public void ClickClose()
    {
        DoClose();
    }

    public void ClickCategory(Category category)
    {
        RefreshContent(category);
    }
}
