using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the in-game side panels. InitGame/UnInitGame bracket a game; Activate shows the panel,
/// refreshes it at once and then every customRefreshDelay real seconds while it is open (no
/// repeat for a delay of zero or less); Close hides it and stops the refresh.
/// </summary>
public class CorePanelUI : MonoBehaviour
{
    private Coroutine refreshCo;

    public virtual void InitGame()
    {
    }

    public virtual void UnInitGame()
    {
        StopRefresh();
        gameObject.SetActive(false);
    }

    public virtual void Activate(float customRefreshDelay = -1)
    {
        gameObject.SetActive(true);
        StopRefresh();
        CustomRefresh();
        if (customRefreshDelay > 0)
        {
            refreshCo = StartCoroutine(RefreshCo(customRefreshDelay));
        }
    }

    public virtual void Close()
    {
        StopRefresh();
        CloseHelp();
        gameObject.SetActive(false);
    }

    protected virtual void CustomRefresh()
    {
    }

    protected virtual void OpenHelp()
    {
    }

    protected virtual void CloseHelp()
    {
    }

    private void StopRefresh()
    {
        if (refreshCo != null)
        {
            StopCoroutine(refreshCo);
            refreshCo = null;
        }
    }

    private IEnumerator RefreshCo(float delay)
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(delay);
            CustomRefresh();
        }
    }
}
