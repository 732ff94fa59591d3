// Stand-in for the ClockStone Audio Toolkit's AudioController: the game runs without sound, so Play does nothing.
public static class AudioController
{
    public static void Play(string audioId)
    {
    }
}
