/*
 * Runs a callback after a delay via a coroutine; a zero delay runs it at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class Waiter : MonoBehaviour
{
    public void Wait(float time, Action callBack)
    {
        if (time == 0f)
        {
            callBack();
            return;
        }

        // On an inactive object no coroutine starts, so the callback never runs.
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(_Wait(time, callBack));
        }
    }

    private IEnumerator _Wait(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        if (callback != null)
        {
            callback();
        }
    }
}
