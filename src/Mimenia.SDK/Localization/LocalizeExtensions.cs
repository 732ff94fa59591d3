using System;
using UnityEngine.UI;

public static class LocalizeExtensions
{
    public static string Localize(this string key)
    {
        return Language.Get(key);
    }

    /// <summary>
    /// Localized, with the first letter in capitals.
    /// </summary>
    public static string CapitalLocalize(this string key)
    {
        string text = Language.Get(key);
        return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
    }

    /// <summary>
    /// Re-wraps the text for a reverse-wrap language: its lines in reverse order.
    /// </summary>
    public static void ReWrap(this Text text)
    {
        string[] lines = text.text.Split('\n');
        Array.Reverse(lines);
        text.text = string.Join("\n", lines);
    }
}
