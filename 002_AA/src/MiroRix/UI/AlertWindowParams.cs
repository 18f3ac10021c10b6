using System;

namespace MiroRix.UI
{
    /// <summary>
    /// A message box: with a yesAction it asks yes/no, otherwise it has a single OK button.
    /// </summary>
    public class AlertWindowParams : WindowParams
    {
        public string title;
        public string message;
        public Action yesAction;
        public Action okAction;
        public bool showBackgroundFade;
    }
}
