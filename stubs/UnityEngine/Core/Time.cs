// Stand-in for Unity's engine (UnityEngine.Time): frame time advanced by EngineLoop.Frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time
        {
            get { return (float)EngineLoop.now; }
        }
    }
}
