/*
 * A serializable localization key that turns into its translated text wherever it is used as a
 * string; a null locale gives null. The helper counts a key as assigned only when its tag is not
 * null or empty.
 */
using System;

[Serializable]
public class StringLocale
{
    public string Tag;

    StringLocale()
    {
    }

    public StringLocale(string tag)
    {
        Tag = tag;
    }

    public static implicit operator string(StringLocale locale)
    {
        return locale == null ? null : Language.Get(locale.Tag);
    }
}

public static class _StringLocale
{
    public static bool IsAssigned(StringLocale locale)
    {
        return locale != null && !string.IsNullOrEmpty(locale.Tag);
    }
}
