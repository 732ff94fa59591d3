/*
 * A vote prompt. Show opens it and adds a handler that runs the caller's callback, opens
 * BundleManager.AppLink through NativeTools, reports Statistics.VoteFollow and closes. Each
 * showing reports Statistics.VoteRequest, and ManualCloseOnly is set before base.Awake runs.
 */
using Mimenia.SDK.Config;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using System;
using UnityEngine;
using UnityEngine.UI;
using WindowSettings = Mimenia.SDK.GUI.WindowBase.WindowSettings;

public class UIVoteInterface : WindowBase
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button voteButton;

    protected override void Awake()
    {
        Settings = WindowSettings.ManualCloseOnly;
        base.Awake();
    }

    public override void OnShow()
    {
        closeButton.onClick.AddListener(Close);
        Statistics.VoteRequest();
    }

    public override void OnHide()
    {
        closeButton.onClick.RemoveAllListeners();
        voteButton.onClick.RemoveAllListeners();
    }

    public void LoadData(Action Vote)
    {
        Open();

        // rate button
        voteButton.onClick.AddListener(() =>
        {
            Vote.Invoke();
            NativeTools.OpenURL(BundleManager.AppLink());
            Statistics.VoteFollow();

            Close();
        });
    }

    public static void Show(Action Vote)
    {
        GUIManager.Instanse.GetWindow<UIVoteInterface>().LoadData(Vote);
    }
}
