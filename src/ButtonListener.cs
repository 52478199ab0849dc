/*
 * Turns press events into callbacks. With once set, the callback fires on each press-down;
 * otherwise it fires every frame while held. OnDrag forwards drag deltas.
 */
using System;
using UnityEngine;

public class ButtonListener : MonoBehaviour
{
    static int ourCount = 0;

    /// <summary>
    /// Bumps a shared counter; each listener's Update notices the change and clears its held state,
    /// so repeat callbacks stop.
    /// </summary>
    public static void reset()
    {
        ourCount++;
    }
    Action cb;
    Action<Vector2> cb_drag;
    bool isDown, isOnce;
    int count = 0;

    public void SetCallBack(Action callback, Action<Vector2> callbackDrag = null, bool once = false)
    {
        cb = callback;
        cb_drag = callbackDrag;
        isOnce = once;
    }

    void OnClick()
    {

    }

    void OnDrag(Vector2 vector)
    {
        if (cb_drag != null)
            cb_drag(vector);
    }

    void OnPress(bool isDown)
    {
        if (isOnce && isDown)
        {
            cb();
        }
        this.isDown = isDown;
    }

    void Update()
    {
        if (ourCount > count)
        {
            count = ourCount;
            isDown = false;
        }
        if (cb != null && (isDown && (!isOnce)))
        {
            cb();
        }
    }
}
