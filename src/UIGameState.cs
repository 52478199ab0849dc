/*
 * Pairs the menu being shown with the menu left visible beside it.
 */
using UnityEngine;

public class UIGameState
{
    public MenuType TypeOpened;
    public MenuType TypeNoHide;
}
