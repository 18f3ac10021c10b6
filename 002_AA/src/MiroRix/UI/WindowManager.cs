using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiroRix.UI
{
    /// <summary>
    /// Opens windows made from their prefab at Resources/&lt;type name&gt;, as children of this object.
    /// OpenWindow replaces every open window (the new one opens once they have closed);
    /// OpenWindowOverlay opens on top of them. The last opened window that is not closing is the
    /// current one.
    /// </summary>
    public class WindowManager : MonoBehaviour
    {
        public static WindowManager instance;

        private readonly List<Window> windows = new List<Window>();
        private readonly HashSet<Window> closingWindows = new HashSet<Window>();

        protected int currentWindowCount
        {
            get { return windows.Count; }
        }

        protected virtual void Awake()
        {
            instance = this;
        }

        public T OpenWindow<T>(WindowParams parameters = null) where T : Window
        {
            List<Window> replaced = new List<Window>(windows);
            foreach (Window window in replaced)
            {
                CloseWindow(window, false);
            }

            return Open<T>(parameters, replaced);
        }

        public T OpenWindowOverlay<T>(WindowParams parameters = null) where T : Window
        {
            return Open<T>(parameters, null);
        }

        public Window GetCurrentWindow()
        {
            return windows.Count > 0 ? windows[windows.Count - 1] : null;
        }

        protected virtual void OnWindowCountChanged()
        {
        }

        /// <summary>
        /// isSelf: the window closes itself, so its close function runs afterwards; a window
        /// replaced by OpenWindow closes without it.
        /// </summary>
        internal void CloseWindow(Window window, bool isSelf)
        {
            if (!windows.Remove(window))
            {
                return;
            }

            closingWindows.Add(window);
            OnWindowCountChanged();
            StartCoroutine(CloseCo(window, isSelf));
        }

        private T Open<T>(WindowParams parameters, List<Window> waitFor) where T : Window
        {
            T prefab = Resources.Load<T>(typeof(T).Name);
            if (prefab == null)
            {
                Debug.LogError("WindowManager: no prefab for " + typeof(T).Name);
                return null;
            }

            T window = Instantiate(prefab, transform);
            window.name = typeof(T).Name;
            // Starts hidden; it is activated when its turn to open comes.
            window.gameObject.SetActive(false);
            windows.Add(window);
            OnWindowCountChanged();
            window.openCo = StartCoroutine(OpenCo(window, parameters, waitFor));
            return window;
        }

        private IEnumerator OpenCo(Window window, WindowParams parameters, List<Window> waitFor)
        {
            if (waitFor != null)
            {
                while (waitFor.Exists(w => closingWindows.Contains(w)))
                {
                    yield return null;
                }
            }

            window.gameObject.SetActive(true);
            if (!window.gameObject.activeSelf)
            {
                // Its first activation ran Awake, which may hide the window (ProjectRomeWindow).
                window.gameObject.SetActive(true);
            }

            // Run here rather than on the window, so closing can stop it at any step.
            IEnumerator process = window.Open(parameters);
            while (process.MoveNext())
            {
                yield return process.Current;
            }

            window.openCo = null;
            window.ShowWindow();
        }

        private IEnumerator CloseCo(Window window, bool isSelf)
        {
            if (window.openCo != null)
            {
                StopCoroutine(window.openCo);
                window.openCo = null;
            }

            IEnumerator process = window.Close();
            if (window.isShown)
            {
                while (process.MoveNext())
                {
                    yield return process.Current;
                }
            }

            window.gameObject.SetActive(false);
            window.FinaliseDestroy();
            closingWindows.Remove(window);

            if (isSelf)
            {
                window.RunCloseFunc();
            }
        }
    }
}
