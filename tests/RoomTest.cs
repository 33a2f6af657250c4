using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays in a new room with its own save file, and sees what the game logs.</summary>
public abstract class RoomTest : IDisposable
{
	protected readonly Host host;
	protected readonly List<string> log = new List<string>();
	readonly string prefs = Path.Combine(Path.GetTempPath(), "room-test-" + Guid.NewGuid() + ".txt");

	protected RoomTest()
	{
		PlayerPrefs.FilePath = prefs;
		Application.logMessageReceived += Record;
		UnityEngine.Random.InitState(1);
		host = Host.Start();
	}

	void Record(string condition, string stackTrace, LogType type) { log.Add(type == LogType.Log ? condition : type + ": " + condition); }

	public void Dispose()
	{
		Application.logMessageReceived -= Record;
		EngineLoop.Reset();
		File.Delete(prefs);
	}

	protected static Game Game { get { return Game.instance; } }
	protected static Game.Mode Mode { get { return Game.instance.state.Mode; } }
	protected static T Get<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }

	/// <summary>A new run of the program on the same save.</summary>
	protected Host Restart() { return Host.Start(); }

	/// <summary>Lets the intro play out on a first run.</summary>
	protected void SkipIntro()
	{
		for (int i = 0; i < 40 && Mode != Game.Mode.Playing; i++) host.Wait(1);
		Assert.Equal(Game.Mode.Playing, Mode);
	}

	protected void AssertNoErrors()
	{
		Assert.DoesNotContain(log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}
}
