/*
 * The two kinds of hint: Info and Use.
 */
namespace Mimenia.SDK.GUI
{
    public enum HintType
    {
        Info,
        Use
    }
}
