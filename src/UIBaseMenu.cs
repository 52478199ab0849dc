/*
 * Base for menu panels: Show and Hide only toggle the object's active state, and each frame a
 * released Escape key calls the overridable OnEscape, which here just logs.
 */
using System;
using UnityEngine;

public class UIBaseMenu : BaseMonoBehaviour
{
    public MenuType Type { get; protected set; }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        if (Input.GetKeyUp(KeyCode.Escape))
            OnEscape();
    }

    public virtual void Show(params Action[] callbacks)
    {
        SetActive(true);
    }

    public virtual void Hide()
    {
        SetActive(false);
    }

    protected virtual void OnEscape()
    {
        Debug.Log("ON ESCAPE " + transform.name);
    }
}
