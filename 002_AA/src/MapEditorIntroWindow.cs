/*
 * Records in PlayerPrefs that the map editor intro was seen, then closes.
 */
using MiroRix.UI;
using UnityEngine;

public class MapEditorIntroWindow : ProjectRomeWindow
{
    public void ClickOk()
    {
        PlayerPrefs.SetInt("PP_SEEN_MAP_EDITOR_INTRO", 1);
        CloseSelf();
    }
}
