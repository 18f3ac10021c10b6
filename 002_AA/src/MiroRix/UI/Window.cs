using System;
using System.Collections;
using UnityEngine;

namespace MiroRix.UI
{
    /// <summary>
    /// Base of every window. WindowManager makes it, activates it, runs ProcessOpen, then
    /// ShowWindow; closing runs ProcessClose, hides it and FinaliseDestroy destroys it.
    /// Enable and Disable follow the object's active state.
    /// </summary>
    public class Window : MonoBehaviour
    {
        /// <summary>
        /// True from ShowWindow until closing starts: the window takes input.
        /// </summary>
        public bool isEnabled { get; protected set; }

        /// <summary>
        /// Runs after the window has closed itself; starts as the params' closeFunc.
        /// </summary>
        protected Action closeFunc;

        internal bool isShown;
        internal Coroutine openCo;

        protected virtual void Awake()
        {
        }

        private void OnEnable()
        {
            Enable();
        }

        private void OnDisable()
        {
            Disable();
        }

        protected virtual void Enable()
        {
        }

        protected virtual void Disable()
        {
        }

        protected virtual IEnumerator ProcessOpen(WindowParams parameters)
        {
            yield break;
        }

        public virtual void ShowWindow()
        {
            isShown = true;
            isEnabled = true;
        }

        /// <summary>
        /// Called once the window is fully shown (ProjectRomeWindow: when its fade-in ends).
        /// </summary>
        protected virtual void OnOpenComplete()
        {
        }

        protected virtual IEnumerator ProcessClose()
        {
            yield break;
        }

        public virtual void FinaliseDestroy()
        {
            Destroy(gameObject);
        }

        public void SetCloseFunc(Action closeFunc)
        {
            this.closeFunc = closeFunc;
        }

        public void CloseSelf()
        {
            WindowManager.instance.CloseWindow(this, true);
        }

        internal IEnumerator Open(WindowParams parameters)
        {
            closeFunc = parameters?.closeFunc;
            return ProcessOpen(parameters);
        }

        internal IEnumerator Close()
        {
            isEnabled = false;
            return ProcessClose();
        }

        internal void RunCloseFunc()
        {
            closeFunc?.Invoke();
        }
    }
}
