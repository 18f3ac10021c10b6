using System.Collections;
using UnityEngine;

public static class MonoBehaviourExt {
    public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine) {
        var coroutineObj = new Coroutine<T>();
        coroutineObj.coroutine = obj.StartCoroutine(coroutineObj.InternalRoutine(coroutine));
        return coroutineObj;
    }

    /// <summary>
    /// onComplete runs only after the coroutine ends. It does not run if obj is disabled or
    /// destroyed first.
    /// </summary>
    public static void StartCoroutineAndComplete(this MonoBehaviour obj, IEnumerator coroutine, System.Action onComplete) {
        obj.StartCoroutine(StartCoroutineAndCompleteCo(obj, coroutine, onComplete));
    }

    public static IEnumerator StartCoroutineAndCompleteCo(this MonoBehaviour obj, IEnumerator coroutine, System.Action onComplete) {
        yield return obj.StartCoroutine(coroutine);
        onComplete();
    }

    /// <summary>
    /// Sets the active state on the prefab itself before cloning, so the clone inherits it. The
    /// prefab keeps that state afterwards and the clone has no parent.
    /// </summary>
    public static T CustomInstantiate<T>(this MonoBehaviour obj, T prefab, bool isInitiallyVisible = true) where T : MonoBehaviour {
        prefab.gameObject.SetActive(isInitiallyVisible);
        return Object.Instantiate(prefab);
    }

    public static GameObject CustomInstantiate(this MonoBehaviour obj, GameObject prefab, bool isInitiallyVisible = true) {
        prefab.gameObject.SetActive(isInitiallyVisible);
        return Object.Instantiate(prefab);
    }
}
