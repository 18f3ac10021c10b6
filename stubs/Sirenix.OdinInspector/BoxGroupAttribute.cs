// Stand-in for Odin Inspector's BoxGroup attribute: editor-only layout data, kept as given.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public string GroupID;
        public bool ShowLabel;
        public bool CenterLabel;
        public float Order;

        public BoxGroupAttribute(string group = "_DefaultBoxGroup", bool showLabel = true, bool centerLabel = false, float order = 0)
        {
            GroupID = group;
            ShowLabel = showLabel;
            CenterLabel = centerLabel;
            Order = order;
        }
    }
}
