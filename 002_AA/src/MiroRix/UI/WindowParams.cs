using System;

namespace MiroRix.UI
{
    /// <summary>
    /// What a window is opened with. Each window reads its own subclass; closeFunc runs once the
    /// window has finished closing itself (see Window.CloseSelf).
    /// </summary>
    public class WindowParams
    {
        public Action closeFunc;
    }
}
