/*
 * A WindowBase window with no behaviour of its own: Awake defers to the base class, and its other
 * hooks and Show are empty.
 */
using Mimenia.SDK.GUI;
using UnityEngine;

public class UIToursistNeedService: WindowBase
{
    protected override void Awake()
    {
        base.Awake();
    }

    private void OnEnabled()
    {
    }

    private void OnDisable()
    {
    }

    public override void OnShow()
    {
    }

    public override void OnHide()
    {
    }

    public static void Show()
    {
    }
}
