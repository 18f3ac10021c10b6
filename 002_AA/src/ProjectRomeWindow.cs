/*
 * Fades a window's canvas groups in and out together with iTween, driving every group from the
 * alpha of the first one. ShowWindow starts the fade-in. ProcessClose plays the fade-out and waits
 * for it to end before the base close runs. While this window is the current one, Update turns a
 * right-click press or an Escape release into OnRightClick.
 */
using System.Collections;
using MiroRix.UI;
using UnityEngine;

public class ProjectRomeWindow : Window
{
    public CanvasGroup[] canvasGroups;
    public GameObject darkBackgroundBlurGrp;

    /// <summary>
    /// Seconds for a full fade between alpha 0 and 1; a partial fade gets a share of this in
    /// proportion to the distance left.
    /// </summary>
    protected float animationLength = 0.1f;

    protected override void Awake()
    {
        this.gameObject.SetActive(false);

        base.Awake();

        // Every group starts at alpha 0, so the first fade-in runs the full animationLength.
        for(int i = 0; i < canvasGroups.Length; i++)
        {
            canvasGroups[i].alpha = 0;
        }
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        if (darkBackgroundBlurGrp != null)
        {
            // The blurred dark backdrop is shown only while the core is in main-menu mode, and
            // hidden in any other mode.
            darkBackgroundBlurGrp.gameObject.SetActive(CoreManager.instance.mode == CoreManager.Mode.MAIN_MENU);
        }

        yield break;
    }

    public override void ShowWindow()
	{
        base.ShowWindow();

        AnimateIn();
    }

    protected override IEnumerator ProcessClose()
    {
        // The wait equals the tween's duration, so the base close only runs after the fade-out has
        // finished.
        float secondsTillComplete = AnimateOut();
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(secondsTillComplete));

        yield return StartCoroutine(base.ProcessClose());
    }

    private void AnimateIn()
    {
        iTween.Stop(this.gameObject);
        // Time scales with the distance still to cover: alpha 0.4 gives 0.1 × 0.6 = 0.06 s to
        // reach 1. canvasGroups must hold at least one entry, since entry 0 is read here.
        iTween.ValueTo(this.gameObject, iTween.Hash("time", animationLength * (1 - canvasGroups[0].alpha), "from", canvasGroups[0].alpha, "to", 1f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnAnimateUpdate", "oncomplete", "OnOpenComplete"));

    }

    private float AnimateOut()
    {
        // An alpha of 0.5 gives 0.05 s, and an already hidden window gives 0. The value is
        // returned so ProcessClose can wait exactly that long.
        float time = animationLength * canvasGroups[0].alpha;
        // Stopping first cancels any fade-in still running, so only one tween writes the alphas.
        iTween.Stop(this.gameObject);
        iTween.ValueTo(this.gameObject, iTween.Hash("time", time, "from", canvasGroups[0].alpha, "to", 0f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnAnimateUpdate"));

        return time;

    }

    private void OnAnimateUpdate(float val)
    {
        for (int i = 0; i < canvasGroups.Length; i++)
        {
            canvasGroups[i].alpha = val;
        }
    }

    protected virtual void OnRightClick()
    {

    }

    protected virtual void Update()
    {
        // Both inputs only reach OnRightClick when the window is enabled and on top.
        if (isEnabled == false) return;

        if (Input.GetMouseButtonDown(1))
        {
            if (WindowManager.instance.GetCurrentWindow() == this)
            {
                OnRightClick();
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (WindowManager.instance.GetCurrentWindow() == this)
            {
                OnRightClick();
            }
        }

    }
}
