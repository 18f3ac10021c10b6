/*
 * Carries a pending screen resolution, full-screen mode and cursor-constraint flag to a window.
 */
using UnityEngine;
using MiroRix.UI;

using TMPro;

public class ResolutionVerifyWindowParams : WindowParams
{
    public Resolution newResolution;
    public FullScreenMode fullScreenMode;
    public bool isCursorConstrained;
}
