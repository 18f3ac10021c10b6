/*
 * Task-list panel. Activate always passes CoreUtils.SECOND to the base, whatever delay the caller
 * gives, and then calls Redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;



public class GameTaskListPanelUI : CorePanelUI
{
    public Transform rows;

    public override void Activate(float customRefreshDelay = -1)
    {
        base.Activate(CoreUtils.SECOND);
        Redraw();
    }

    private void Redraw()
    {

    }
}
