/*
 * String extensions that look text up through Language.Get, and one that reverses the order of the
 * lines in a UI Text.
 */
using System;
using UnityEngine.UI;

public static class LocalizeExtensions
{
    public static string Localize(this string key)
    {
        return Language.Get(key);
    }

    public static string CapitalLocalize(this string key)
    {
        string text = Language.Get(key);
        // Only the first character is upper-cased, using the current culture. A null or empty
        // result is returned as it is.
        return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
    }

    public static void ReWrap(this Text text)
    {
        // For example, "a\nb\nc" becomes "c\nb\na".
        string[] lines = text.text.Split('\n');
        Array.Reverse(lines);
        text.text = string.Join("\n", lines);
    }
}
