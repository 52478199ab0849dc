using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game's behaviours: overridable lifecycle, delayed calls, widget fades, child lookup
/// and button listening through the Responder.
/// </summary>
public class BaseMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// Bumped by every SetAlpha, so a newer fade stops the one still running.
    /// </summary>
    private int fadeId;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// Calls back after seconds through this object's Waiter, added when missing.
    /// </summary>
    protected void Wait(float seconds, Action callback)
    {
        Waiter waiter = GetComponent<Waiter>();
        if (waiter == null)
            waiter = gameObject.AddComponent<Waiter>();
        waiter.Wait(seconds, callback);
    }

    /// <summary>
    /// Brings every widget under t, inactive ones too, to alpha over time seconds; at once when
    /// time is 0.
    /// </summary>
    public void SetAlpha(Transform t, float time, float alpha = 0)
    {
        UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>(true);
        fadeId++;
        if (time <= 0f)
        {
            foreach (UIWidget widget in widgets)
                widget.alpha = alpha;
            return;
        }
        StartCoroutine(Fade(widgets, time, alpha, fadeId));
    }

    private IEnumerator Fade(UIWidget[] widgets, float time, float alpha, int id)
    {
        float[] from = new float[widgets.Length];
        for (int i = 0; i < widgets.Length; i++)
            from[i] = widgets[i].alpha;
        float passed = 0f;
        while (passed < time && id == fadeId)
        {
            yield return null;
            passed += Time.deltaTime;
            for (int i = 0; i < widgets.Length && id == fadeId; i++)
            {
                if (widgets[i] != null)
                    widgets[i].alpha = Mathf.Lerp(from[i], alpha, passed / time);
            }
        }
    }

    /// <summary>
    /// Every T on this object and below it, inactive ones too.
    /// </summary>
    public List<T> GetChildObjects<T>() where T : Component
    {
        return new List<T>(GetComponentsInChildren<T>(true));
    }

    public T GetChildObject<T>() where T : Component
    {
        return GetComponentInChildren<T>(true);
    }

    public T GetChildObject<T>(string name) where T : Component
    {
        return Utils.GetChildObjectByName<T>(transform, name);
    }

    public GameObject GetChildObject(string name)
    {
        return Utils.GetChildObjectByName(transform, name);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Replaces the click handler of button.
    /// </summary>
    protected void OnBtnClick(EventButton button, Action<ButtonEvent> callback)
    {
        Responder.Listen(button, CEvent.ButtonEvent_Clicked, callback);
    }

    /// <summary>
    /// Looks the button up by name among the children, or in the whole scene when inChildren is
    /// false.
    /// </summary>
    protected void OnBtnClick(string name, Action<ButtonEvent> callback, bool inChildren)
    {
        OnBtnClick(inChildren ? GetChildObject<EventButton>(name) : Utils.GetObjectByName<EventButton>(name), callback);
    }

    /// <summary>
    /// Replaces the release handler of button.
    /// </summary>
    protected void OnBtnUp(EventButton button, Action<ButtonEvent> callback)
    {
        Responder.Listen(button, CEvent.ButtonEvent_MouseUp, callback);
    }
}
