/// <summary>
/// The game's sound switch; the sounds themselves go through AudioController (silent here), so there is nothing to mute.
/// </summary>
public static class SoundManager
{
    public static void ForceMute(bool _mute)
    {
    }
}
