using System;
using System.IO;
using Mimenia.SDK;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the game the way the start does, with a new player saved in the tests' own folder.</summary>
static class TestGame
{
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests");

    public static Player Start(params string[] _prefabs)
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Folder);
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        return GameScene.Build(_prefabs);
    }
}
