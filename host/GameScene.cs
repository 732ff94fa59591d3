/*
 * Builds a test game scene from Resources prefabs and spawns extra prefabs by name. Build resets
 * EngineLoop and takes the banner server URL from BANNER_SERVER_URL when that variable is set. It
 * then instantiates the player and fixed scene objects, spawns the extras, loads the player and
 * runs one EngineLoop frame with 0f.
 */
using System.IO;
using Mimenia.SDK;
using Mimenia.SDK.BannerRouter;
using UnityEngine;

public static class GameScene
{
    public static Player Build(params string[] _prefabs)
    {
        EngineLoop.Reset();
        BannerRouterConfig.serverURL = System.Environment.GetEnvironmentVariable("BANNER_SERVER_URL") ?? BannerRouterConfig.serverURL;
        Player player = Object.Instantiate(Resources.Load<GameObject>("Player")).GetComponent<Player>();
        Object.Instantiate(Resources.Load<GameObject>("World/ClickerManager"));
        Object.Instantiate(Resources.Load<GameObject>("GUI/GameCamera"));
        Object.Instantiate(Resources.Load<GameObject>("GUI/UIMainInterface"));
        Object.Instantiate(Resources.Load<GameObject>("GUI/GUIManager"));
        Object.Instantiate(Resources.Load<GameObject>("SpecialOffers"));
        new GameObject("BannerRouter").AddComponent<BannerRouter>();
        foreach (string prefab in _prefabs)
            Spawn(prefab);
        // Extra prefabs are spawned before player.Load, so they already exist when the player's
        // state loads.
        player.Load();
        EngineLoop.Frame(0f);
        return player;
    }

    public static GameObject Spawn(string _prefab)
    {
        // A name ending in ".json" loses its 5-character extension and becomes a full path:
        // "World/Farm.json" is loaded as the full path of "World/Farm". Other names are used
        // unchanged.
        string path = _prefab.EndsWith(".json") ? Path.GetFullPath(_prefab.Substring(0, _prefab.Length - 5)) : _prefab;
        GameObject prefab = Resources.Load<GameObject>(path);
        // An unknown prefab is logged and gives null, so Build goes on with the remaining names.
        if (prefab == null)
        {
            Debug.LogError("No prefab at " + _prefab);
            return null;
        }
        return Object.Instantiate(prefab);
    }
}
