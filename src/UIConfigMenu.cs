/*
 * Config menu screen: Awake registers it as the Config menu type, finds its button and black
 * panel, and hides everything; other screens show it through the static ShowButtonConfig.
 */
using UnityEngine;
using System;

public class UIConfigMenu : UIBaseMenu
{
    public static UIConfigMenu Instance { get; private set; }

    private EventButton ConfigBtn;
    private UISprite BlackPanel;


    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        Type = MenuType.Config;

        ConfigBtn = GetChildObject<EventButton>("ConfigButton");

        BlackPanel = GetChildObject<UISprite>("BlackPanel");
        BlackPanel.gameObject.SetActive(false);

        HideAll();
    }

    /// <summary>
    /// Title, description and callbacks are ignored; only the base Show runs.
    /// </summary>
    public void Show(string title, string description, params Action[] callbacks)
    {
        base.Show();
    }

    public static void ShowButtonConfig()
    {
        try
        {
            // If no instance has awoken yet, the exception is caught and logged.
            Instance.ShowButton();
        }
        catch
        {
            Debug.Log("SHOW BUTTON ERROR");
        }
    }

    public void ShowButton()
    {
        SetActive(true);
    }

    public void HideAll()
    {
        ConfigController.Show(false);
        SetActive(false);
    }

    protected override void OnEscape()
    {
        base.OnEscape();
        HideAll();
    }
}
