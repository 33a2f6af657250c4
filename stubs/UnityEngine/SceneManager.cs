// Stand-in for UnityEngine.SceneManagement (the engine is not here): no scene files exist; the host registers a
// builder per build index, and LoadScene destroys the scene objects and runs that builder (at the next frame).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<int, KeyValuePair<string, Action>> builders = new Dictionary<int, KeyValuePair<string, Action>>();
		internal static Scene active;

		/// <summary>Host call: the builder that creates the objects of scene <paramref name="buildIndex"/>.</summary>
		public static void RegisterScene(int buildIndex, string name, Action build) { builders[buildIndex] = new KeyValuePair<string, Action>(name, build); }

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(int sceneBuildIndex) { EngineLoop.pendingScene = sceneBuildIndex; }
	}
}
