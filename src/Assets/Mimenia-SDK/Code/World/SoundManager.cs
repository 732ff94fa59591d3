public static class SoundManager
{
    public static bool Muted { get; private set; }

    public static void ForceMute(bool _mute)
    {
        Muted = _mute;
    }
}
