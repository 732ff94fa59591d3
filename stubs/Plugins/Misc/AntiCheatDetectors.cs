// Stand-in for Code Stage Anti-Cheat Toolkit's namespace CodeStage.AntiCheat.Detectors, which UIFeedBase imports and never uses.
// A namespace reaches another assembly only through a type in it: hence this empty, internal one.
namespace CodeStage.AntiCheat.Detectors
{
    internal static class NamespaceMarker
    {
    }
}
