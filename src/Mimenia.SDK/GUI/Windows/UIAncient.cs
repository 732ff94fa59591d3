/*
 * A WindowBase window that declares a static OnMobSelect event.
 */
using System;
using Mimenia.SDK.GUI;

public class UIAncient : WindowBase
{
    public static event Action OnMobSelect;
}
