using System;
using System.IO;
using Xunit;

public class StartTests
{
    // The start: a tutorial prefab from the command line opens the storage on load, a click closes it, quitting saves.
    [Fact]
    public void StartRunsCommandLinePrefabAndInputThenSavesOnQuit()
    {
        TestGame.Start();
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        var output = new StringWriter();
        Console.SetIn(new StringReader("look\nclick UIStorageInterface/closeButton\nlook\n"));
        Console.SetOut(output);
        try { Program.Main(new[] { Path.Combine(AppContext.BaseDirectory, "OpenStorageTutorial.json") }); }
        finally { Console.SetIn(stdin); Console.SetOut(stdout); }
        string[] looks = output.ToString().Split("[UIMainInterface]");
        Assert.Equal(3, looks.Length);
        Assert.Contains("[UIStorageInterface]", looks[1]);
        Assert.DoesNotContain("[UIStorageInterface]", looks[2]);
        Assert.Contains("\"open_storage\":1", File.ReadAllText(Path.Combine(TestGame.Folder, "player.json")));
    }
}
