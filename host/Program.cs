/*
 * Drives the game from standard input. It builds the scene, then reads one command per line: it
 * turns each PATH into a GameObject, passes clicks and drags to EngineInput and advances
 * EngineLoop by simulated time. The look command prints the map objects, the main interface and
 * the open windows, with their texts and buttons. Find and Shown number objects the same way,
 * because both use the list At returns for a path, so a PATH#N printed by look picks the same
 * object when given to click or drag, as long as the scene has not changed in between. When input
 * runs out, EngineLoop.Quit runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Length of one simulated tick, passed as the second argument of every EngineLoop.Run call,
    /// and the default length for a wait with no usable number.
    /// </summary>
    const float Step = 0.1f;

    // a click or a drag lets a window's animation end (WindowBase.AnimationTime)
    const float AnimationTime = 0.3f;

    public static void Main(string[] _args)
    {
        GameScene.Build(_args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so a run of spaces counts as one separator, and a blank
            // line gives no words and is skipped.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "click":
                    // A click without a PATH still advances time; a PATH that Find cannot resolve
                    // is reported, and null is then passed to EngineInput.Click.
                    if (words.Length > 1) EngineInput.Click(Find(words[1]));
                    EngineLoop.Run(AnimationTime, Step);
                    break;
                case "drag":
                    if (words.Length > 2) EngineInput.Drag(Find(words[1]), Find(words[2]));
                    EngineLoop.Run(AnimationTime, Step);
                    break;
                case "wait":
                    // "wait 2" runs 2 simulated seconds. The invariant culture makes the decimal
                    // point a dot, as in "wait 1.5". A missing or unparsable number falls back to
                    // one Step.
                    EngineLoop.Run(words.Length > 1 && float.TryParse(words[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float seconds) ? seconds : Step, Step);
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

    // PATH#N: the N-th of the objects at that path (GameObject.Find gives the first), as look numbers them.
    static GameObject Find(string _path)
    {
        // The check hash > 0 needs a # after the first character; a # followed by text that is not
        // a number falls back to GameObject.Find on the whole text.
        int hash = _path.LastIndexOf('#'), n;
        // N counts from one: a#2 takes index 1 of At("a"); an N of 0, a negative N or one past the
        // end gives null through ElementAtOrDefault.
        GameObject go = hash > 0 && int.TryParse(_path.Substring(hash + 1), out n)
            ? At(_path.Substring(0, hash)).ElementAtOrDefault(n - 1)
            : GameObject.Find(_path);
        if (go == null) Console.WriteLine("nothing at " + _path);
        return go;
    }

    // The active objects at a path, in the order GameObject.Find goes through them.
    static List<GameObject> At(string _path)
    {
        // Prefixing both sides with / makes the match cover whole names: "b/c" matches "x/b/c" but
        // not "x/ab/c". Every call walks all active Transforms.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(_t => ("/" + PathOf(_t)).EndsWith("/" + _path)).Select(_t => _t.gameObject).ToList();
    }

    // The screen: the map's objects, the main interface and each open window, with the texts and buttons under them.
    static void Look()
    {
        foreach (MapObject mapObject in UnityEngine.Object.FindObjectsOfType<MapObject>())
            Console.WriteLine("[map] " + Shown(mapObject.transform));
        foreach (UIMainInterface main in UnityEngine.Object.FindObjectsOfType<UIMainInterface>())
            Print(main.transform);
        foreach (WindowBase window in UnityEngine.Object.FindObjectsOfType<WindowBase>())
            Print(window.transform);
    }

    static void Print(Transform _root)
    {
        // The bracketed label is the type name of the first MonoBehaviour that GetComponent finds
        // on the root.
        Console.WriteLine("[" + _root.GetComponent<MonoBehaviour>().GetType().Name + "] " + Shown(_root));
        // GetComponentsInChildren includes the root itself. Empty texts are skipped, and newlines
        // are escaped so each text stays on one output line.
        foreach (Text text in _root.GetComponentsInChildren<Text>())
            if (!string.IsNullOrEmpty(text.text))
                Console.WriteLine("  text   " + Shown(text.transform) + " = \"" + text.text.Replace("\n", "\\n") + "\"");
        foreach (Button button in _root.GetComponentsInChildren<Button>())
            Console.WriteLine("  button " + Shown(button.transform));
    }

    // The path as look prints it: with #N when other objects share it.
    static string Shown(Transform _t)
    {
        string path = PathOf(_t);
        List<GameObject> same = At(path);
        // IndexOf counts from zero, so the first of three matches prints as #1, which fits Find's
        // lookup of index N-1; a path with a single match prints without a suffix.
        return same.Count > 1 ? path + "#" + (same.IndexOf(_t.gameObject) + 1) : path;
    }

    static string PathOf(Transform _t)
    {
        StringBuilder path = new StringBuilder(_t.name);
        // Walks up to the root, putting each ancestor's name in front: a Text under Canvas/Panel
        // gives "Canvas/Panel/Text".
        for (Transform p = _t.parent; p != null; p = p.parent)
            path.Insert(0, p.name + "/");
        return path.ToString();
    }
}
