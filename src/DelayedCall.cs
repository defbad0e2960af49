/*
 * Runs an action after a delay in seconds by starting a waiting coroutine on GameManager's
 * instance. The wait uses scaled time, and the call is lost if that object is deactivated or
 * destroyed first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class DelayedCall
{
    public static void Call(System.Action action, float delay = 1.0f)
    {
        GameManager.Instance.StartCoroutine(Action(action, delay));
    }

    static IEnumerator Action(System.Action action, float delay = 1.0f)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
