/*
 * Pending visual settings handed to VisualSettingsWindow when it reopens.
 */
using UnityEngine;

using MiroRix.UI;

public class VisualSettingsWindowParams : WindowParams {
    public Resolution resolution;
    public FullScreenMode fullScreenMode;
    public bool isCursorConstrained;    
}
