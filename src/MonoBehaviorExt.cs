/*
 * Extension methods that start coroutines on a MonoBehaviour: one returns a Coroutine<T> result
 * holder, one animates a value over time, and two run an Action after a delay.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviorExt
{
    // コルーチンの戻り値付き Start()
    public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine)
    {
        Coroutine<T> coroutineObj = new Coroutine<T>();
        // Wait holds Unity's handle for InternalRoutine, so callers yield on Wait and then read
        // Value.
        coroutineObj.Wait = obj.StartCoroutine(coroutineObj.InternalRoutine(coroutine));
        return coroutineObj;
    }

    public static IEnumerator OverTime(this MonoBehaviour obj, float time, Func<float, float> f, Action<float> action)
    {
        float startTime = Time.time;
        while (Time.time - startTime < time)
        {
            float u = f((Time.time - startTime) / time);
            action(u);
            yield return null;
        }
        // The final call with f(1) applies the end value even when time is zero or the last frame
        // fell short of it.
        action(f(1));
    }

    public static Coroutine StartCoroutine(this MonoBehaviour obj, Action act)
    {
        return obj.StartCoroutine(ActionToEnumerator(act));
    }

    public static Coroutine StartWaitingCoroutine(this MonoBehaviour obj, Action act, float wait)
    {
        return obj.StartCoroutine(ActionToEnumerator(act, wait));
    }

    private static IEnumerator ActionToEnumerator(Action act, float wait = 0)
    {
        // A wait of 0 runs the action at the end of the current frame, not immediately.
        if(wait == 0)
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            yield return new WaitForSeconds(wait);
        }

        act();
    }
}
