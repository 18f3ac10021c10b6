using TMPro;
using UnityEngine;

/// <summary>
/// A short message shown at the top of the game screen (an action that failed, and why); it hides
/// itself after displaySeconds of real time, or when the next one replaces it.
/// </summary>
public class InfoToast : MonoBehaviour
{
    public enum Type
    {
        INFO,
        ERROR
    }

    public GameObject infoGrp;
    public GameObject errorGrp;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI messageLbl;
    public float displaySeconds = 3f;

    public Type type { get; private set; }

    private float hideTime;

    public void Activate(Type type, string title, string message)
    {
        this.type = type;
        infoGrp.SetActive(type == Type.INFO);
        errorGrp.SetActive(type == Type.ERROR);
        titleLbl.text = title;
        messageLbl.text = message;
        hideTime = Time.realtimeSinceStartup + displaySeconds;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (Time.realtimeSinceStartup >= hideTime)
        {
            gameObject.SetActive(false);
        }
    }
}
