using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game confirmation box. With a yes action it asks (Yes / No); without one it only
/// informs (OK). Any answer hides the panel first and then runs the chosen action.
/// </summary>
public class AlertPanelUI : MonoBehaviour
{
    public TextMeshProUGUI messageLbl;
    public Button yesBtn;
    public Button noBtn;
    public Button okBtn;

    private Action yesAction;
    private Action noAction;

    void Awake()
    {
        yesBtn.onClick.AddListener(ClickYes);
        noBtn.onClick.AddListener(ClickNo);
        okBtn.onClick.AddListener(ClickNo);
    }

    public void Init(string message, Action yesAction, Action noAction = null)
    {
        this.yesAction = yesAction;
        this.noAction = noAction;
        messageLbl.text = message;

        bool isQuestion = yesAction != null;
        yesBtn.gameObject.SetActive(isQuestion);
        noBtn.gameObject.SetActive(isQuestion);
        okBtn.gameObject.SetActive(!isQuestion);

        transform.SetAsLastSibling();
        gameObject.SetActive(true);
    }

    private void Answer(Action action)
    {
        gameObject.SetActive(false);
        yesAction = null;
        noAction = null;
        action?.Invoke();
    }

    public void ClickYes()
    {
        Answer(yesAction);
    }

    public void ClickNo()
    {
        Answer(noAction);
    }
}
