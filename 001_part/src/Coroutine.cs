using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine with a result: the last value of type T that the routine yields. An exception thrown
/// inside the routine ends it and is rethrown when Value is read.
/// </summary>
public class Coroutine<T> {
    public Coroutine coroutine;

    private T returnVal;
    private Exception exception;

    public T Value {
        get {
            if (exception != null) {
                throw exception;
            }

            return returnVal;
        }
    }

    public IEnumerator InternalRoutine(IEnumerator routine) {
        while (true) {
            try {
                if (!routine.MoveNext()) {
                    yield break;
                }
            } catch (Exception e) {
                exception = e;
                yield break;
            }

            var current = routine.Current;
            if (current is T value) {
                returnVal = value;
            } else {
                yield return current;
            }
        }
    }
}
