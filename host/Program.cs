using System;
using System.Globalization;
using System.Text;
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    const float Step = 0.1f;

    // a click or a drag lets a window's animation end (WindowBase.AnimationTime)
    const float AnimationTime = 0.3f;

    public static void Main(string[] _args)
    {
        GameScene.Build(_args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "click":
                    if (words.Length > 1) EngineInput.Click(Find(words[1]));
                    EngineLoop.Run(AnimationTime, Step);
                    break;
                case "drag":
                    if (words.Length > 2) EngineInput.Drag(Find(words[1]), Find(words[2]));
                    EngineLoop.Run(AnimationTime, Step);
                    break;
                case "wait":
                    EngineLoop.Run(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : Step, Step);
                    break;
                case "look":
                    Look();
                    break;
                default:
                    Console.WriteLine("commands: click PATH | drag PATH PATH | wait SECONDS | look");
                    break;
            }
        }
        EngineLoop.Quit();
    }

    static GameObject Find(string _path)
    {
        GameObject go = GameObject.Find(_path);
        if (go == null) Console.WriteLine("nothing at " + _path);
        return go;
    }

    // The screen: the map's objects, the main interface and each open window, with the texts and buttons under them.
    static void Look()
    {
        foreach (MapObject mapObject in UnityEngine.Object.FindObjectsOfType<MapObject>())
            Console.WriteLine("[map] " + PathOf(mapObject.transform));
        foreach (UIMainInterface main in UnityEngine.Object.FindObjectsOfType<UIMainInterface>())
            Print(main.transform);
        foreach (WindowBase window in UnityEngine.Object.FindObjectsOfType<WindowBase>())
            Print(window.transform);
    }

    static void Print(Transform _root)
    {
        Console.WriteLine("[" + _root.GetComponent<MonoBehaviour>().GetType().Name + "] " + PathOf(_root));
        foreach (Text text in _root.GetComponentsInChildren<Text>())
            if (!string.IsNullOrEmpty(text.text))
                Console.WriteLine("  text   " + PathOf(text.transform) + " = \"" + text.text.Replace("\n", "\\n") + "\"");
        foreach (Button button in _root.GetComponentsInChildren<Button>())
            Console.WriteLine("  button " + PathOf(button.transform));
    }

    static string PathOf(Transform _t)
    {
        StringBuilder path = new StringBuilder(_t.name);
        for (Transform p = _t.parent; p != null; p = p.parent)
            path.Insert(0, p.name + "/");
        return path.ToString();
    }
}
