using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// String tables: the strings of the current language, read from Resources/Localization/&lt;language&gt; ("key=value" lines).
/// </summary>
public static class Language
{
    static Dictionary<string, string> strings;

    public static SystemLanguage CurrentLanguage
    {
        get { return Application.systemLanguage; }
    }

    /// <summary>
    /// Right-to-left languages need their lines re-wrapped; English does not.
    /// </summary>
    public static bool ReverseWrap
    {
        get { return false; }
    }

    /// <summary>
    /// The text of the key, or the key itself when the table has none.
    /// </summary>
    public static string Get(string key)
    {
        if (strings == null)
            Load();

        string text;
        return key != null && strings.TryGetValue(key, out text) ? text : key;
    }

    public static string Get(string key, params string[] args)
    {
        return string.Format(Get(key), args);
    }

    static void Load()
    {
        strings = new Dictionary<string, string>();
        var file = Resources.Load<TextAsset>("Localization/" + CurrentLanguage);
        foreach (string line in file.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator <= 0 || line.StartsWith("#"))
                continue;
            strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
        }
    }
}

namespace Mimenia.SDK.GUI.Localization
{
}
