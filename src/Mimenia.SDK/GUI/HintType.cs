namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// Kind of item hint: what the item is, or what uses it.
    /// </summary>
    public enum HintType
    {
        Info,
        Use
    }
}
