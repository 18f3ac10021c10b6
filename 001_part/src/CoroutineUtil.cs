using System.Collections;
using UnityEngine;

public static class CoroutineUtil {
    /// <summary>
    /// Uses unscaled real time, so the wait still ends while Time.timeScale is 0. It checks once
    /// per frame and can overrun by up to a frame.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time) {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time) {
            yield return null;
        }
    }
}
