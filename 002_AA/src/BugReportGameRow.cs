/*
 * Shows one bug report as a row with its user and version, message and date, and raises onReplay
 * or onLoad with that report when clicked. DoClick tells a double click from a single one by the
 * time since the previous click, while the two Click methods raise one event directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BugReportGameRow : BaseMonoBehaviour
{
    public BugReport bugReport { get; private set; }

    public Text userLbl;
    public Text messageLbl;
    public Text timestampLbl;

    public event Action<BugReport> onReplay;
    public event Action<BugReport> onLoad;

    private float lastClick;

    public void Init(BugReport bugReport)
    {
        // Kept so the events can pass back the report this row stands for.
        this.bugReport = bugReport;

        // Shows the user followed by the version in parentheses.
        userLbl.text = bugReport.user + " (" + bugReport.version + ")";
        messageLbl.text = bugReport.message;
        timestampLbl.text = bugReport.date;

        gameObject.SetActive(true);
    }

    #region Inputs

    private void DoClick()
    {
        // Two clicks less than 0.3 seconds apart count as a double click and load; for example,
        // clicks at 10.0 and 10.2 seconds first raise onReplay, then onLoad.
        if (Time.time - lastClick < 0.3f)
        {
            // double click
            if (onLoad != null)
            {
                onLoad(bugReport);
            }
        }
        else
        {
            if (onReplay != null)
            {
                onReplay(bugReport);
            }
        }

        // Updated after every click, so a third quick click also counts as a double click against
        // the second one.
        lastClick = Time.time;
    }

    public void ClickReplay()
    {
        if (onReplay != null)
        {
            onReplay(bugReport);
        }
    }

    public void ClickLoad()
    {
        if (onLoad != null)
        {
            onLoad(bugReport);
        }
    }

    #endregion
}
