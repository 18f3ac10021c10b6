using TMPro;
using UnityEngine;

/// <summary>
/// The shared hover tooltip of the game UI. A widget shows it on pointer enter with itself as the
/// owner and hides it on pointer exit; a hide from an owner that no longer shows it is ignored, so
/// moving from one widget to the next does not hide the new tooltip.
/// </summary>
public class UITooltip2UI : MonoBehaviour
{
    /// <summary>
    /// MESSAGE: text only; TITLE_MESSAGE: a title above the text.
    /// </summary>
    public enum Mode
    {
        _NONE,
        MESSAGE,
        TITLE_MESSAGE
    }

    public GameObject mainGrp;
    public GameObject titleGrp;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI messageLbl;

    public Mode mode { get; private set; }
    public object owner { get; private set; }

    public void Activate(object owner, Mode mode, string message)
    {
        Show(owner, mode, "", message);
    }

    public void Activate(object owner, string title, string message)
    {
        Show(owner, Mode.TITLE_MESSAGE, title, message);
    }

    public void Deactivate(object owner)
    {
        if (this.owner != owner)
        {
            return;
        }
        this.owner = null;
        mode = Mode._NONE;
        mainGrp.SetActive(false);
    }

    private void Show(object owner, Mode mode, string title, string message)
    {
        this.owner = owner;
        this.mode = mode;
        bool hasTitle = mode == Mode.TITLE_MESSAGE && !string.IsNullOrEmpty(title);
        titleGrp.SetActive(hasTitle);
        titleLbl.text = hasTitle ? title : "";
        // A title-only tooltip ("Under construction") leaves the message empty.
        messageLbl.gameObject.SetActive(!string.IsNullOrEmpty(message));
        messageLbl.text = message ?? "";
        mainGrp.SetActive(true);
    }
}
