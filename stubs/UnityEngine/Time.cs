// Stand-in for UnityEngine.Time (the engine is not here): simulated time that advances only when the host runs
// frames, one fixed step of 1/60 s per frame.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameStep = 1f / 60f;
		internal static double timeD, unscaledTimeD, fixedTimeD;
		static float scale = 1f;

		public static float time { get { return (float)timeD; } }
		public static float unscaledTime { get { return (float)unscaledTimeD; } }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = FrameStep;
		public static int frameCount { get; internal set; }
		public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }

		internal static void Reset()
		{
			timeD = unscaledTimeD = fixedTimeD = 0;
			scale = 1f;
			deltaTime = unscaledDeltaTime = 0;
			fixedDeltaTime = FrameStep;
			frameCount = 0;
		}
	}
}
