// Stand-in for the Quick Outline asset's Outline component (global namespace): it keeps the outline settings; nothing draws headless.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public enum Mode
    {
        OutlineAll,
        OutlineVisible,
    }

    Mode outlineMode;
    Color outlineColor = Color.white;
    float outlineWidth = 2f;

    /// <summary>
    /// Set when a setting changed; the outline is rebuilt on the next Update, which clears it.
    /// </summary>
    public bool forceUpdate;

    public Mode OutlineMode
    {
        get { return outlineMode; }
        set { outlineMode = value; forceUpdate = true; }
    }

    public Color OutlineColor
    {
        get { return outlineColor; }
        set { outlineColor = value; forceUpdate = true; }
    }

    public float OutlineWidth
    {
        get { return outlineWidth; }
        set { outlineWidth = value; forceUpdate = true; }
    }

    void Update()
    {
        forceUpdate = false;
    }
}
