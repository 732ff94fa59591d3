using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the game the way the start does, with a new player saved in the tests' own folder.
static class TestGame
{
    /// <summary>
    /// The process id keeps saves of two concurrent test runs apart.
    /// </summary>
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    // One banner server address for the whole run: the SDK keeps the first it is given.
    public static readonly string BannerServer = "http://127.0.0.1:" + FreePort() + "/";

    /// <summary>
    /// Port 0 lets the OS choose a free port. The listener is stopped so the banner server can bind
    /// that port later.
    /// </summary>
    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static Player Start(params string[] _prefabs)
    {
        // The previous test's windows close as in the game, so they leave the static GUI events.
        if (GUIManager.Instanse != null)
        {
            GUIManager.Instanse.CloseAllWindows();
            // A zero-length frame lets the closes finish without moving game time.
            EngineLoop.Frame(0f);
        }
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Folder);
        Environment.SetEnvironmentVariable("BANNER_SERVER_URL", BannerServer);
        // Deleting the folder gives each test a new player instead of the previous test's save.
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        return GameScene.Build(_prefabs);
    }

    public static T Window<T>() where T : WindowBase { return GUIManager.Instanse.GetWindow<T>(); }

    // The shallowest object of that name under the root, inactive ones too.
    public static GameObject Child(Component _root, string _name)
    {
        // Depth counts the object itself, so the root is 1. OrderBy is stable, so same-depth
        // matches keep hierarchy order.
        return _root.GetComponentsInChildren<Transform>(true).Where(_t => _t.name == _name).OrderBy(Depth).First().gameObject;
    }

    static int Depth(Transform _t) { return _t == null ? 0 : 1 + Depth(_t.parent); }

    public static string Label(Component _root, string _name) { return Child(_root, _name).GetComponent<Text>().text; }

    /// <summary>
    /// The 0.1 s frame after the click lets windows and stages react before the caller asserts.
    /// </summary>
    public static void Click(GameObject _go) { EngineInput.Click(_go); EngineLoop.Frame(0.1f); }

    public static void Click(Component _root, string _name) { Click(Child(_root, _name)); }

    public static void Drag(GameObject _from, GameObject _to) { EngineInput.Drag(_from, _to); EngineLoop.Frame(0.1f); }

    public static int Count(int _id) { return Player.Current.Items.ItemCount(_id); }

    /// <summary>
    /// NoCheck adds past the storage limit.
    /// </summary>
    public static void Give(int _id, int _count) { Player.Current.Items.AddItem(_id, _count, null, StatisticTag.NONE, ProcessMethod.NoCheck); }
}
