/*
 * Looks up localized strings by key. They come from a key=value text resource for the system
 * language, or the English one when that is missing, and are loaded on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Language
{
    static Dictionary<string, string> strings;

    public static SystemLanguage CurrentLanguage
    {
        get { return Application.systemLanguage; }
    }

    public static bool ReverseWrap
    {
        get { return false; }
    }

    public static string Get(string key)
    {
        if (strings == null)
            Load();

        string text;
        // A null or unknown key returns the key itself, so an untranslated entry shows its key.
        return key != null && strings.TryGetValue(key, out text) ? text : key;
    }

    public static string Get(string key, params string[] args)
    {
        // The arguments fill the {0}, {1} placeholders of the looked-up text.
        return string.Format(Get(key), args);
    }

    static void Load()
    {
        strings = new Dictionary<string, string>();
        var file = Resources.Load<TextAsset>("Localization/" + CurrentLanguage);
        if (file == null)
            file = Resources.Load<TextAsset>("Localization/" + SystemLanguage.English);
        foreach (string line in file.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            // Lines with no = or with = as their first character are skipped, as are lines
            // starting with #. The key ends at the first =, so values may contain = themselves.
            if (separator <= 0 || line.StartsWith("#"))
                continue;
            // A later line with the same key overrides an earlier one. Trim also removes the \r of
            // Windows line ends, and a literal backslash-n in a value becomes a newline.
            strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
        }
    }
}

namespace Mimenia.SDK.GUI.Localization
{
}
