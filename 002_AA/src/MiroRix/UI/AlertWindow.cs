/*
 * Sets labels and buttons from the params on each open, showing Yes and No only when a yes action
 * exists and OK otherwise. Every click and right click goes through Answer. Listeners are added on
 * enable and removed on disable, so they never stack across openings.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiroRix.UI
{
    /// <summary>
    /// Shows AlertWindowParams. Any answer closes the window first and then runs the chosen action;
    /// the params' closeFunc runs after the close, whatever the answer. Right click answers No, or
    /// OK when there is no question.
    /// </summary>
    public class AlertWindow : ProjectRomeWindow
    {
        public TextMeshProUGUI titleLbl;
        public TextMeshProUGUI messageLbl;
        public Button yesBtn;
        public Button noBtn;
        public Button okBtn;
        public GameObject fadeBackgroundGrp;

        private AlertWindowParams param;

        protected override void Enable()
        {
            base.Enable();
            yesBtn.onClick.AddListener(ClickYes);
            noBtn.onClick.AddListener(ClickNo);
            okBtn.onClick.AddListener(ClickOk);
        }

        protected override void Disable()
        {
            base.Disable();
            yesBtn.onClick.RemoveListener(ClickYes);
            noBtn.onClick.RemoveListener(ClickNo);
            okBtn.onClick.RemoveListener(ClickOk);
        }

        protected override IEnumerator ProcessOpen(WindowParams parameters)
        {
            // Missing or other-typed params fall back to empty ones, so param is never null in the
            // click handlers; empty params give an OK-only box.
            param = parameters as AlertWindowParams ?? new AlertWindowParams();

            // A blank title hides its label rather than leaving an empty line.
            titleLbl.gameObject.SetActive(!string.IsNullOrEmpty(param.title));
            titleLbl.text = param.title;
            messageLbl.text = param.message;
            fadeBackgroundGrp.SetActive(param.showBackgroundFade);

            bool isQuestion = param.yesAction != null;
            yesBtn.gameObject.SetActive(isQuestion);
            noBtn.gameObject.SetActive(isQuestion);
            okBtn.gameObject.SetActive(!isQuestion);

            return base.ProcessOpen(parameters);
        }

        private void Answer(Action action)
        {
            // Answers are ignored while the window is disabled, e.g. after it has closed.
            if (!isEnabled) return;

            CloseSelf();
            action?.Invoke();
        }

        protected override void OnRightClick()
        {
            // Same test as ProcessOpen, so right click picks whichever answer is on screen.
            if (param.yesAction != null)
            {
                ClickNo();
            }
            else
            {
                ClickOk();
            }
        }

        private void ClickYes()
        {
            Answer(param.yesAction);
        }

        private void ClickNo()
        {
            // No has no action of its own; it only closes.
            Answer(null);
        }

        private void ClickOk()
        {
            Answer(param.okAction);
        }
    }
}
