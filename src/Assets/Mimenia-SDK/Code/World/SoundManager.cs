/// <summary>
/// The game's sound switch; the sounds themselves go through AudioController (silent here), so muting only keeps the flag.
/// </summary>
public static class SoundManager
{
    public static bool Muted { get; private set; }

    public static void ForceMute(bool _mute)
    {
        Muted = _mute;
    }
}
