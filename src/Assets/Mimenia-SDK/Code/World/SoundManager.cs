/// <summary>
/// Accepts a mute request and does nothing with it.
/// </summary>
public static class SoundManager
{
    public static void ForceMute(bool _mute)
    {
    }
}
