using System;
using System.IO;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the game the way the start does, with a new player saved in the tests' own folder.</summary>
static class TestGame
{
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    public static Player Start(params string[] _prefabs)
    {
        // The previous test's windows close as in the game, so they leave the static GUI events.
        if (GUIManager.Instanse != null) GUIManager.Instanse.CloseAllWindows();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Folder);
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        return GameScene.Build(_prefabs);
    }
}
