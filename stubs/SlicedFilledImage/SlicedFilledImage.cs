// Stand-in for the third-party SlicedFilledImage (a sliced UI image that fills along one axis, global namespace): it keeps its colour and fill amount; nothing draws headless.
using UnityEngine;
using UnityEngine.UI;

public class SlicedFilledImage : MaskableGraphic
{
    float fill = 1f;

    /// <summary>
    /// Share of the image shown, clamped to 0..1.
    /// </summary>
    public float fillAmount
    {
        get { return fill; }
        set { fill = Mathf.Clamp01(value); }
    }
}
