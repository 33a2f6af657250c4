/*
 * Checks the room's ambient behaviour and its small components: the blinking status light, the
 * hum, creaks and fan, objects kept only for some platforms or for a short time, props that follow
 * the view, the hamster, the warning light, the countdown cards and the chained text crawlers.
 * Changes samples a boolean after each simulated frame and counts how often it flips over a span
 * of time. Made builds a component on an inactive object, sets its fields by reflection and only
 * then activates it, so the component's first callbacks already see the values. The other tests
 * act through the host and read the results from scene objects.
 */
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AmbientTests : PlayingRoomTest
{
	int Changes(System.Func<bool> state, float seconds)
	{
		int n = 0;
		// The loop runs about seconds divided by FrameStep frames, for example about 96 frames for
		// 1.6 s, and compares each sample with the one taken before it.
		for (bool was = state(); seconds > 0; seconds -= Time.FrameStep, was = state())
		{
			host.Frames(1);
			if (state() != was) n++;
		}
		return n;
	}

	/// <summary>A behaviour on a new object, its fields set before it wakes, as a prefab of an ending would hold it.</summary>
	static T Made<T>(params (string field, object value)[] fields) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		var c = go.AddComponent<T>();
		// Both public and non-public instance fields can be set; a name that matches no field
		// makes GetField return null, and the SetValue call then throws.
		foreach (var f in fields) typeof(T).GetField(f.field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(c, f.value);
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void StatusLightBlinksFasterWithItsScaleAndStopsWhenDisabled()
	{
		var blink = Get<RandomBlink>("Static/StatusLight");
		var r = blink.GetComponent<Renderer>();
		host.Wait(2);
		// Over 1.6 s at the normal speed, the light must toggle between 2 and 6 times, and its
		// light source must follow the renderer.
		Assert.InRange(Changes(() => r.enabled, 1.6f), 2, 6);
		Assert.Equal(r.enabled, blink.GetComponentInChildren<Light>().enabled);
		// After a scale of -4 the test expects a higher range of 8 to 22 toggles over the same 1.6
		// s.
		blink.BlinkSpeedScale = -4;
		host.Wait(0.8f);
		Assert.InRange(Changes(() => r.enabled, 1.6f), 8, 22);
		blink.enabled = false;
		Assert.Equal(0, Changes(() => r.enabled, 1));
	}

	[Fact]
	public void HumStartsLateAndRepeatsCreaksMoveAboutAndTheFanIsVaried()
	{
		var creaks = Host.Find("Creaks").transform;
		Assert.True(creaks.GetComponent<AudioSource>().isPlaying);
		Assert.InRange(creaks.localPosition.magnitude, 0.0001f, 1);
		var fan = Get<AudioSource>("Fan");
		// The fan must already be playing without playOnAwake, with a pitch varied within 0.9 to
		// 1.1 but not exactly 1, and a volume of at least 0.8 but below 1.
		Assert.True(fan.isPlaying && !fan.playOnAwake && fan.pitch >= 0.9f && fan.pitch <= 1.1f && fan.pitch != 1f && fan.volume >= 0.8f && fan.volume < 1f);
		var moved = Made<AudioSourceRandomizer>(("positionRadius", 0.5f), ("randomizeOnPlay", true));
		// After forty plays with positionRadius 0.5, the source must have moved off the origin but
		// stayed within the radius.
		for (int i = 0; i < 40; i++) moved.PlaySound();
		Assert.InRange(moved.transform.position.magnitude, 0.0001f, 0.5f);
		var hum = Get<AudioSource>("AmbientHum");
		// The hum stays silent for its first 2.4 s and then flips 3 to 7 times over the next 6 s.
		Assert.Equal(0, Changes(() => hum.isPlaying, 2.4f));
		Assert.InRange(Changes(() => hum.isPlaying, 6), 3, 7);
	}

	[Fact]
	public void ShortLivedEditorOnlyAndOtherPlatformObjectsGoAndTheGradingNeedsItsMaterial()
	{
		Assert.False(Exists("EditorGuides") || Exists("VRGuide") || Host.Find("LoadingCover").activeSelf);
		Assert.Equal(EffectsPlatform.PlatformHardware.HighEnd, EffectsPlatform.HardwareType);
		Assert.True(Exists("DustPuff"));
		var effect = Camera.main.GetComponent<ColorCorrectionEffect>();
		// OnRenderImage is not public, so reflection calls it with null source and target; it must
		// log no ERROR while it has a material and must log one once the material is null.
		var render = typeof(ColorCorrectionEffect).GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic);
		render.Invoke(effect, new object[] { null, null });
		Assert.DoesNotContain("ERROR", log);
		effect.material = null;
		render.Invoke(effect, new object[] { null, null });
		Assert.Contains("ERROR", log);
		// DustPuff exists at first and is gone after 2.1 s.
		host.Wait(2.1f);
		Assert.False(Exists("DustPuff"));
	}

	[Fact]
	public void PlatformMatchComparesByValueAndFallsBackToTheMask()
	{
		EffectsPlatform.HardwareType = EffectsPlatform.PlatformHardware.HighEndVR;
		Assert.True(EffectsPlatform.IsVR() && EffectsPlatform.HasHeadTracking());
		var results = "";
		// Each comparison, in the enum's declared order, produces four digits, one for each of the
		// masks 2, 4, 5 and 8, so the expected string has six groups of four.
		foreach (EffectsPlatform.PlatformComparison c in System.Enum.GetValues(typeof(EffectsPlatform.PlatformComparison)))
			foreach (var mask in new[] { 2, 4, 5, 8 })
				results += EffectsPlatform.PlatformMatch(mask, c) ? 1 : 0;
		Assert.Equal("1001" + "0110" + "1110" + "1110" + "0011" + "0111", results);
	}

	[Fact]
	public void ChairAndDeskLampFollowTheViewAndTheSignPulsesWhilePaused()
	{
		var chair = Host.Find("Props/Chair").transform;
		var start = chair.eulerAngles.y;
		Host.Find("Player").transform.eulerAngles = new Vector3(0, 90, 0);
		host.Frames(1);
		// One frame after the player turns, the chair has turned 3 degrees; 0.6 s later it faces
		// the new yaw, which WrapAngle360 keeps comparable when start plus 90 passes 360.
		Assert.Equal(start + 3, chair.eulerAngles.y, 2);
		host.Wait(0.6f);
		Assert.Equal(MathEsc.WrapAngle360(start + 90), chair.eulerAngles.y, 2);
		var lamp = Host.Find("Lighting/DeskLamp").transform.eulerAngles;
		Assert.True(Mathf.Approximately(lamp.x, 50) && Mathf.Approximately(lamp.y, 90));
		var material = Get<Renderer>("Static/Sign").material;
		// While paused, the sign's colour must keep changing, so two reads 0.2 s apart differ.
		host.Key("pause");
		var color = material.color;
		host.Wait(0.2f);
		Assert.NotEqual(color, material.color);
	}

	[Fact]
	public void HamsterEscapesThroughItsDoorAndComesBackOnRestart()
	{
		host.Use("HamsterDoor");
		host.Wait(2.6f);
		Assert.Equal("squeak", Get<AudioSource>("Static/Hamster").clip.name);
		host.Wait(2);
		// The hamster squeaks about 2.6 s after the door opens, is gone 2 s later, and is back 4 s
		// after a restart.
		Assert.False(Host.Find("Static/Hamster").activeSelf);
		host.Use("ResetSwitch");
		host.Wait(4);
		Assert.True(Host.Find("Static/Hamster").activeSelf);
	}

	[Fact]
	public void WarningLightFollowsTheNukeSwitchAndTheBrokenScreenShowsWhenSmashed()
	{
		var warning = Host.Find("NukeSwitch/WarningLight");
		Assert.False(warning.activeSelf);
		host.Use("BigRedButton");
		host.Wait(1.5f);
		Assert.True(warning.activeSelf);
		Game.RestartScene();
		host.Wait(1.5f);
		Assert.False(warning.activeSelf);
		// Without an animator the switch is revealed and restarted at once, and the light follows.
		Object.DestroyImmediate(Get<Animator>("NukeSwitch"));
		Get<NukeSwitch>("NukeSwitch").Reveal();
		Assert.True(warning.activeSelf);
		Game.RestartScene();
		Assert.False(warning.activeSelf);
		var broken = Host.Find("Screen/BrokenScreen");
		Assert.False(broken.activeSelf);
		Game.screenWidget.Smash();
		Assert.True(broken.activeSelf);
	}

	[Fact]
	public void CountDownCardsCycleTheirSoundsAndTouchUiGoesOnPause()
	{
		var events = Get<CountDownAnimEvents>("CountDown");
		var source = events.GetComponentInChildren<AudioSource>();
		var clips = "";
		// Four cards give card1, card2 and card3, then card1 again, so the sounds cycle through
		// three clips.
		for (int i = 0; i < 4; i++) { events.AnimEvent_ShowCard(); clips += source.clip.name; }
		Assert.Equal("card1card2card3card1", clips);
		events.AnimEvent_HideCards();
		Assert.Same(events.hideCardsSound, source.clip);
		// Only the touch indicator is shown before the pause key is pressed, and it is gone
		// afterwards.
		Assert.False(Exists("PauseButton"));
		Assert.True(Exists("TouchIndicator"));
		host.Key("pause");
		Assert.False(Exists("TouchIndicator"));
	}

	[Fact]
	public void ContinueTextChainsItsCrawlersAndShowsTheirMeshes()
	{
		// Each crawler gets a Text on a fresh object, set before it wakes.
		var first = Made<TextCrawler>(("text", new GameObject().AddComponent<Text>()));
		var second = Made<TextCrawler>(("text", new GameObject().AddComponent<Text>()));
		var mesh = new GameObject("Mesh");
		var text = Made<ContinueText>(("textCrawlers", new[] { first, second }), ("meshes", new[] { mesh }));
		host.Frames(1);
		// After one frame the chain is idle: neither crawler is enabled and the mesh is hidden.
		Assert.False(first.enabled || second.enabled || mesh.activeSelf);
		text.BeginText();
		// The first crawler runs "Continue?" over 0.2 s, and by 0.3 s the second crawler must be
		// enabled and the mesh shown.
		first.CrawlText("Continue?", 0.2f);
		host.Wait(0.3f);
		Assert.True(second.enabled && mesh.activeSelf);
	}
}
