// Stand-in for UnityEngine: Time, advanced by Engine.Step.
namespace UnityEngine {
    public static class Time {
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }

        public static float timeScale {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float unscaledDelta) {
            frameCount++;
            unscaledDeltaTime = unscaledDelta;
            deltaTime = unscaledDelta * scale;
            time += deltaTime;
            unscaledTime += unscaledDelta;
            realtimeSinceStartup += unscaledDelta;
        }

        internal static void Reset() {
            scale = 1f;
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = 0f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
