using System;
using Mimenia.SDK.GUI;

/// <summary>
/// Window of an ancient's research; reports the choice of a mob.
/// </summary>
public class UIAncient : WindowBase
{
    public static event Action OnMobSelect;
}
