/*
 * Tests of pausing, the pause menu and the settings saved in PlayerPrefs, run in a room that opens
 * straight in Playing. Each test drives keys and calls through host, then checks game state,
 * audio, time scale and scene objects after set waits.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A room whose save already holds an ending, so it starts in Playing without the intro.</summary>
public abstract class PlayingRoomTest : RoomTest
{
	/// <summary>
	/// RoomTest's constructor has already started a host. The save is written first, so the new run
	/// started by Restart reads the ending bit; two frames let that run get going.
	/// </summary>
	protected PlayingRoomTest()
	{
		// The value is a bit mask with one bit per ending, and shifting 1 by the Peace index sets
		// only that ending's bit.
		PlayerPrefs.SetInt("ENDINGS", 1 << (int)Ending.Peace);
		Restart();
		host.Frames(2);
	}

	protected static bool Exists(string name) { return EngineLoop.FindInScene(name) != null; }
}

public class PauseTests : PlayingRoomTest
{
	/// <summary>
	/// Gives the clip name of the first AudioSource under Music. The pause test expects "pause"
	/// only while the game is paused.
	/// </summary>
	static string Music { get { return Host.Find("Music").GetComponentInChildren<AudioSource>().clip.name; } }

	[Fact]
	public void PauseKeyPausesAfterTheFadeAndCancelResumes()
	{
		var told = "";
		// Records the event's argument next to IsPaused as it was at that moment, so the string
		// shows that the event fires before IsPaused changes.
		Game.OnPauseOrResume += p => told += p + " " + Game.IsPaused;
		host.Key("pause");
		Assert.Equal("True False", told);
		Assert.True(Game.IsPaused && Game.IsPauseTransitioning && AudioListener.pause && Time.timeScale == 0 && Music == "pause");
		Assert.False(Exists("PauseMenu(Clone)"));
		// A second pause key during the fade adds nothing to the recorded string. The menu appears
		// 0.3 s later.
		host.Key("pause");
		host.Wait(0.3f);
		Assert.Contains("text \"Paused\"", Host.Show("PauseMenu(Clone)"));
		// Cancel starts the resume, but IsPaused stays true until the fade ends.
		host.Key("cancel");
		Assert.True(Game.IsPaused);
		host.Wait(0.3f);
		Assert.False(Game.IsPaused || AudioListener.pause || Exists("PauseMenu(Clone)") || Time.timeScale == 0 || Music == "pause");
		Assert.Equal("True FalseFalse True", told);
	}

	[Fact]
	public void PauseHidesTheHeldItemAndEndingRenderersAndBringsBackExactlyThose()
	{
		// A renderer on the ball and a disabled child renderer check that unpausing turns back on
		// only the renderers that were on before.
		var ball = Get<Paperball>("Paperball1");
		var shown = ball.gameObject.AddComponent<MeshRenderer>();
		var off = new GameObject("Off").AddComponent<MeshRenderer>();
		off.transform.SetParent(ball.transform, false);
		off.enabled = false;
		host.Use("Paperball1");
		// Starts the Peace ending while the ball is held. After 1.1 s a renderer is added under
		// the active ending to check that ending renderers are hidden too.
		host.Call("EndingMenu DoEnding " + (int)Ending.Peace);
		host.Wait(1.1f);
		var fx = new GameObject("Fx").AddComponent<SpriteRenderer>();
		fx.transform.SetParent(Game.activeEnding.transform, false);
		host.Key("pause");
		host.Wait(0.3f);
		Assert.False(shown.enabled || off.enabled || fx.enabled);
		host.Key("pause");
		// Unpausing turns shown and fx back on but leaves off disabled.
		Assert.True(shown.enabled && fx.enabled && !off.enabled);
	}

	[Fact]
	public void SettingsAreKeptInPlayerPrefsAndTheEndingMenuTogglesTheView()
	{
		Assert.True(Game.LookSensitivity == 100 && Game.GlobalVolume == 10 && !Game.ShowSubtitles && !Game.InvertControls);
		host.Call("Game set_GlobalVolume 4");
		host.Call("Game set_ShowSubtitles true");
		host.Call("Player ToggleInvertControls");
		host.Call("Game set_LookSensitivity 50");
		host.Call("EndingMenu ToggleCrosshair");
		host.Call("EndingMenu ToggleFPSCounter");
		Assert.False(Get<Text>("FPSCounter").enabled);
		host.Call("EndingMenu ToggleLookMode");
		Assert.True(TouchControls.Instance.useGyroLook);
		// A volume of 4 on the game's scale gives a listener volume of 0.4.
		Assert.Equal(0.4f, AudioListener.volume, 3);
		// Reset here so that after the restart the value must come from the save.
		AudioListener.volume = 1;
		Restart();
		host.Frames(2);
		Assert.Equal(0.4f, AudioListener.volume, 3);
		Assert.True(Game.ShowSubtitles && Game.InvertControls && Get<Text>("FPSCounter").enabled);
		Assert.False(Get<MeshRenderer>("Crosshair").enabled);
		var cam = Camera.main.transform;
		cam.parent.localEulerAngles = new Vector3(0, 30, 0);
		// Toggling the look mode back sets the parent's yaw from 30 back to 0.
		host.Call("EndingMenu ToggleLookMode");
		Assert.Equal(0, cam.parent.localEulerAngles.y);
		Input.SetAxis("Mouse X", 10);
		Input.SetAxis("Mouse Y", 10);
		host.Frames(1);
		Input.SetAxis("Mouse X", 0);
		Input.SetAxis("Mouse Y", 0);
		// With sensitivity 50 and inverted controls, one frame of axis value 10 turns the camera's
		// pitch and its parent's yaw by 5 degrees each.
		Assert.Equal(5, MathEsc.WrapAngle180(cam.localEulerAngles.x), 2);
		Assert.Equal(5, cam.parent.localEulerAngles.y, 2);
	}
}
