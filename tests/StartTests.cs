using System;
using System.IO;
using Xunit;

public class StartTests
{
    // The start: a tutorial prefab from the command line opens the storage on load, a click closes it, the second of
    // two fields is reached by its #2 path, quitting saves.
    [Fact]
    public void StartRunsCommandLinePrefabAndInputThenSavesOnQuit()
    {
        // Start empties the per-run folder and points the data path at it, so the player.json read
        // below can only come from this run's quit.
        TestGame.Start();
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        var output = new StringWriter();
        // Each "look" prints one section that begins with [UIMainInterface]; the other lines
        // click, and the last drags wheat onto the second field.
        Console.SetIn(new StringReader("look\nclick UIStorageInterface/closeButton\nlook\nclick Player(Clone)/field#2\n"
            + "drag UISowingInterface/recieptItems/template1 Player(Clone)/field#2\n"));
        Console.SetOut(output);
        // Console streams go back in finally, so a throwing Main leaves later tests with the real
        // console.
        try { Program.Main(new[] { Path.Combine(AppContext.BaseDirectory, "OpenStorageTutorial.json") }); }
        finally { Console.SetIn(stdin); Console.SetOut(stdout); }
        // Two looks give three parts: [0] is everything printed before the first look, [1] is the
        // look with the storage open, and [2] is the look after the close click.
        string[] looks = output.ToString().Split("[UIMainInterface]");
        Assert.Equal(3, looks.Length);
        Assert.Contains("[UIStorageInterface]", looks[1]);
        Assert.DoesNotContain("[UIStorageInterface]", looks[2]);
        Assert.Contains("[map] Player(Clone)/field#2", looks[0]);
        string saved = File.ReadAllText(Path.Combine(TestGame.Folder, "player.json"));
        Assert.Contains("\"open_storage\":1", saved);
        // the second field (entity 7), not the first, got the wheat
        Assert.Contains("{\"eId\":32774}", saved);
        Assert.Matches("\"eId\":32775,[^}]*\"j\":\\[\\[101,", saved);
    }
}
