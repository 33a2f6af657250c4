/*
 * Plays each ending through the room, starting it from the ending menu or from its trigger,
 * waiting for "Ending finished", using the reset switch, collecting a reward where one is due, and
 * returning to Playing mode. Unlocked writes an ENDINGS bitmask and restarts into a later run.
 * Effects reduces what is visible to a sorted set of labels, so that a countdown ending can be
 * compared with the room before it and after its restart. Play starts an ending while recording
 * subtitles, and RestartSwitch uses the switch and waits for Playing. Other tests cover the nuke,
 * Illuminati, poltergeist, parable, office and dialog endings, the save state, and which finished
 * endings give a reward.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>The endings that play out in the room, from their trigger or the ending menu to their finish, and back.</summary>
public class EndingTests : RoomTest
{
	/// <summary>A later run, with these endings unlocked: no intro, and the switch restarts a finished ending at once.</summary>
	void Unlocked(params Ending[] unlocked)
	{
		// Each ending sets the bit at its enum value; an empty list gives 0. Save comes before
		// Restart so the restarted room loads the mask.
		PlayerPrefs.SetInt("ENDINGS", unlocked.Aggregate(0, (mask, e) => mask | 1 << (int)e));
		PlayerPrefs.Save();
		Restart();
		host.Frames(2);
		Assert.Equal(Game.Mode.Playing, Mode);
	}

	/// <summary>What the player sees of the endings' effects: the ending's own objects and spawned effects, the grade,
	/// fog, lights, gravity and view.</summary>
	static SortedSet<string> Effects()
	{
		// Labels are the ending's child names (not its own root), "/" plus the name of each root
		// object, and prefixed or fixed words for the lighting, fog, physics and view state.
		var seen = new SortedSet<string>();
		if (Game.activeEnding)
			foreach (var t in Game.activeEnding.GetComponentsInChildren<Transform>())
				if (t != Game.activeEnding.transform) seen.Add(t.name);
		foreach (var t in Object.FindObjectsOfType<Transform>()) if (t.parent == null) seen.Add("/" + t.name);
		var lights = Object.FindObjectOfType<LightmapInterpolationManager>();
		seen.Add("lut:" + ColorCorrection._instance.CurrentLUT.name);
		// The crossfade is rounded to choose the theme: 0.4 gives ThemeA and 0.6 gives ThemeB.
		seen.Add("theme:" + (Mathf.RoundToInt(lights.ThemeCrossfade) == 0 ? lights.ThemeA : lights.ThemeB).name);
		if (lights.GlobalLightIntensity < 0.5f) seen.Add("dark");
		if (lights.DiffuseOverrideAmount > 0) seen.Add("diffuse");
		// Fog counts only when it is on and is either linear or has a density above zero.
		if (RenderSettings.fog && (RenderSettings.fogMode == FogMode.Linear || RenderSettings.fogDensity > 0)) seen.Add("fog");
		if (Physics.gravity.y > 0) seen.Add("gravity up");
		// The view counts as upside down when the camera parent's z angle is within 1 degree of
		// 180.
		if (Mathf.Abs(Camera.main.transform.parent.eulerAngles.z - 180) < 1) seen.Add("upside down");
		if (Camera.main.clearFlags == CameraClearFlags.Skybox) seen.Add("skybox");
		if (!Host.Find("Static").activeSelf) seen.Add("room hidden");
		if (!Host.Find("Wall/Wallpaper").GetComponent<Renderer>().enabled) seen.Add("wallpaper hidden");
		if (Host.Find("BackupMachine/Broken").activeSelf) seen.Add("backup broken");
		foreach (var mask in Object.FindObjectsOfType<ClipVolumeMask>())
			if (mask.GetComponent<Renderer>().sharedMaterial.GetFloat("_MaxY") == mask.max.y) seen.Add("clipped");
		foreach (var fx in Object.FindObjectsOfType<FutureFX>())
			if (fx.GetComponent<Renderer>().sharedMaterial.color.r > 0) seen.Add("glow");
		return seen;
	}

	[Theory]
	[InlineData(Ending.Asteroid, "AsteroidHit(Clone), dark")]
	[InlineData(Ending.Bender, "Monitor, BigBoom(Clone)")]
	[InlineData(Ending.BlackHole, "fxRoot, room hidden, skybox, lut:colorCorrectionLUT, dark, diffuse")]
	[InlineData(Ending.Cthulhu, "fxRoot, fog, theme:CampFire")]
	[InlineData(Ending.DeathStar, "fxRoot, Debris(Clone), lut:postBlowoutCorrection")]
	[InlineData(Ending.Earthquake, "fxRoot, EarthquakeRubble(Clone), lut:endingColorCorrectionLUT, dark, fog")]
	[InlineData(Ending.Future, "FutureFX(Clone), glow, lut:endingColorCorrectionLUT, dark, fog, backup broken")]
	[InlineData(Ending.HappyDemon, "Demons, Demon3, wallpaper hidden")]
	[InlineData(Ending.Ocean, "FX, Water, clipped, lut:saturationLUT")]
	[InlineData(Ending.Panda, "fxRoot, fog, dark")]
	[InlineData(Ending.Past, "effectsObject, fog, theme:CampFire, backup broken")]
	[InlineData(Ending.Pentagram, "fxRoot, lut:colorCorrectionLUT")]
	[InlineData(Ending.Rocket, "monolith, /RocketRubble(Clone)")]
	[InlineData(Ending.Sandworm, "FX, clipped, room hidden, lut:colorCorrectionLUT, dark")]
	[InlineData(Ending.SpaceInvader, "Invader, theme:RedAlert")]
	[InlineData(Ending.ToxicCloud, "/GasLeakLoop, /Cough(Clone), fog, diffuse")]
	[InlineData(Ending.YinYang, "lut:invertLUT, upside down, gravity up")]
	public void ACountdownEndingPlaysItsEffectsAndTheRestartUndoesThem(Ending ending, string effects)
	{
		// YinYang is won here: its reward is put on the wall while the view is still upside down.
		Unlocked(ending == Ending.YinYang ? Ending.Peace : ending);
		// A snapshot taken before the ending, compared with the snapshot after the restart.
		var room = Effects();
		host.Call("EndingMenu DoEnding " + (int)ending);
		while (!Game.activeEnding) host.Frames(1);
		host.Wait(0.5f);
		// The time machine's animation comes first for Past and Future; the others have restarted and count down.
		Assert.Equal(ending == Ending.Past || ending == Ending.Future, Mode == Game.Mode.Ending);
		host.Wait(6);
		Assert.Contains("Ending finished", log);
		// Pentagram is exempt from the check that the countdown widget has completed.
		if (ending != Ending.Pentagram) Assert.Equal(CountDown.CountdownState.Complete, Game.countdownWidget.CurrentState);
		Assert.True(Host.Find("Screen/State " + ending).activeSelf);
		// Every expected label must be present; extra labels are allowed.
		Assert.Empty(effects.Split(", ").Except(Effects()));
		host.Use("ResetSwitch");
		if (ending == Ending.YinYang)
		{
			host.Wait(1.5f);
			// YinYang's reward is collected by holding its poster for a second, so the test does
			// that before waiting for Playing.
			host.Hold("Poster YinYang", 1);
		}
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.True(Host.Find("Poster " + ending + "/Art").activeSelf);
		var after = Effects();
		// Labels other than root objects must match the room exactly; root objects may only have
		// gone, because the next line refuses any label that is new since the snapshot.
		Assert.Equal(room.Where(t => !t.StartsWith("/")), after.Where(t => !t.StartsWith("/")));
		Assert.Empty(after.Except(room));
		AssertNoErrors();
	}

	readonly List<string> subtitles = new List<string>();

	void Play(Ending ending, float seconds)
	{
		// Each call adds a handler; the list belongs to this test instance, since xUnit creates
		// one instance per test.
		Game.SubtitlesChanged += (text, time) => subtitles.Add(text);
		host.Call("EndingMenu DoEnding " + (int)ending);
		host.Wait(seconds);
	}

	void RestartSwitch()
	{
		host.Use("ResetSwitch");
		// The switch needs about 4 s to bring the room back to Playing.
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
	}

	[Fact]
	public void TheNukeSwitchPrimesTheNukeAndOnlyTheRedButtonDetonatesIt()
	{
		Unlocked(Ending.Nuke);
		host.Use("BigRedButton");
		host.Wait(2);
		// The nuke switch can be used once the big red button has revealed it; once primed, the
		// room must show the red alert theme and a siren.
		host.Use("NukeSwitch");
		host.Wait(1);
		Assert.True(Game.state.isNukePrimed);
		Assert.Contains("theme:RedAlert", Effects());
		Assert.Contains("/AirRaidSiren(Clone)", Effects());
		// While the nuke is primed, using the hamster door does nothing.
		host.Use("HamsterDoor");
		Assert.Equal(UseResult.None, Game.CurrUseContext.result);
		host.Use("BigRedButton");
		host.Wait(2);
		Assert.Contains("Ending finished", log);
		Assert.True(Host.Find("Screen/State Nuke").activeSelf);
		Assert.Contains("NukeBlast(Clone)", Effects());
		// The restart must also remove the siren, which stays at root level.
		RestartSwitch();
		Assert.DoesNotContain("/AirRaidSiren(Clone)", Effects());
		AssertNoErrors();
	}

	[Fact]
	public void TheIlluminatiButtonBlacksOutAllButTheKeptRenderersUntilTheRestart()
	{
		Unlocked(Ending.Illuminati);
		Play(Ending.Illuminati, 2);
		Assert.True(Get<ScreenController>("Screen").brokenMonitor.activeSelf);
		var art = Get<SpriteRenderer>("ScreenArt");
		var text = Get<UnityEngine.UI.Text>("StaticText");
		// The button finishes the ending at once, and only the reset switch, the eye and its light
		// stay lit.
		host.Use("IlluminatiButton");
		Assert.Contains("Ending finished", log);
		Assert.False(art.enabled);
		Assert.False(text.enabled);
		Assert.True(Get<MeshRenderer>("ResetSwitch").enabled);
		Assert.True(Get<MeshRenderer>("Eye").enabled);
		Assert.True(Get<Light>("EyeLight").enabled);
		RestartSwitch();
		Assert.True(art.enabled && text.enabled && text.gameObject.activeInHierarchy);
		Assert.Equal(WidgetMode.Unrevealed, Get<IlluminatiButton>("IlluminatiButton").mode);
		Assert.False(Get<ScreenController>("Screen").brokenMonitor.activeSelf);
	}

	[Fact]
	public void ThePoltergeistHoldsTheRoomUntilItsGhostIsSeen()
	{
		Unlocked(Ending.Poltergeist);
		Play(Ending.Poltergeist, 2);
		var hand = Get<SpinObject>("Clock/hourHand");
		Assert.True(hand.enabled);
		// The switch does not end the poltergeist ending: the mode stays Ending, and 25 s later
		// the clock hand has stopped.
		host.Use("ResetSwitch");
		Assert.Equal(Game.Mode.Ending, Mode);
		host.Wait(25);
		Assert.False(hand.enabled);
		Assert.True(Get<ScreenController>("Screen").brokenMonitor.activeSelf);
		Assert.False(Host.Find("NecroGhost/Eyes").activeSelf);
		// Looking at the ghost shows its eyes, and 3 s later the ending finishes with SEE_NO_EVIL.
		host.Look("NecroGhost");
		Assert.True(Host.Find("NecroGhost/Eyes").activeSelf);
		host.Wait(3);
		Assert.Contains("Ending finished", log);
		Assert.Contains("Achievement unlocked: ACH_SEE_NO_EVIL", log);
		Assert.False(Get<ScreenController>("Screen").brokenMonitor.activeSelf);
		RestartSwitch();
		// Clearing the save restarts the room before the ghost comes: the clock runs again.
		Play(Ending.Poltergeist, 2);
		// Clearing the save restarts the room before the ghost comes, so the clock runs and the
		// hand's spin stays off.
		host.Call("EndingMenu ClearSave");
		host.Wait(5);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.True(Get<Clock>("Clock").enabled && !hand.enabled);
		AssertNoErrors();
	}

	[Fact]
	public void TheParableSpeaksIdleLinesUntilAWaveOfItsButtonsIsPressedAndThenAWaveLine()
	{
		Unlocked();
		Play(Ending.StanleyParable, 5);
		// In 5 s only the idle line is spoken.
		Assert.Equal(new[] { "Stanley waited in the room." }, subtitles);
		host.Use("StanleyButton1");
		Assert.Contains("Stanley pressed the button, as he was told.", subtitles);
		// A pressed button is hidden.
		Assert.False(Host.Find("StanleyButton1").activeSelf);
		host.Use("StanleyButton2");
		host.Use("StanleyButton3");
		host.Wait(8);
		// Once all three are pressed, the wave line follows, making three lines in all: idle,
		// press and wave.
		Assert.Equal("And then he pressed the others.", subtitles.Last());
		Assert.Equal(3, subtitles.Count);
		RestartSwitch();
		// After the restart the parable's buttons are no longer in the scene.
		Assert.Null(EngineLoop.FindInScene("StanleyButton1"));
	}

	[Fact]
	public void OfficeSpaceShowsAMessageTheHammerMayHitThePrinterUntilItIsPutDown()
	{
		Unlocked(Ending.OfficeSpace);
		// Sixteen presses and a 2 s wait come before the hammer is used and the ending starts.
		for (int i = 0; i < 16; i++) host.Use("BigRedButton");
		host.Wait(2);
		host.Use("Hammer");
		Play(Ending.OfficeSpace, 1);
		Assert.Contains("Ending finished", log);
		Assert.False(Host.Find("Screen").activeSelf);
		var message = Get<UnityEngine.UI.Text>("OfficeScreen");
		Assert.Contains(message.text, new[] { "PC LOAD LETTER", "PAPER JAM", "OUT OF TONER" });
		// The message is cleared so the printer's effect can be seen: using the printer must write
		// a new one.
		message.text = "";
		host.Use("Printer");
		host.Wait(2);
		Assert.NotEqual("", message.text);
		host.Use("BigRedButton");
		// The big red button does nothing during this ending.
		Assert.Equal(UseResult.None, Game.CurrUseContext.result);
		host.Wait(30);
		// After 30 s nothing is held, so the hammer has been put down.
		Assert.Null(Game.pointer.AttachedHoldable);
		RestartSwitch();
		Assert.True(Host.Find("Screen").activeSelf);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(Ending.Peace, "Nothing happened. That is the best ending.")]
	[InlineData(Ending.LitterBug, "Thank you for tidying up.")]
	public void ADialogEndingOpensTheDoorSpeaksClosesItAndFinishes(Ending ending, string line)
	{
		Unlocked();
		Play(ending, 1);
		// After 1 s the door is open; 6 s later it is closed, one line has been spoken and the
		// ending has finished.
		Assert.True(Game.door.animator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
		host.Wait(6);
		Assert.Equal(new[] { line }, subtitles);
		Assert.True(Game.door.animator.GetCurrentAnimatorStateInfo(0).IsName("Close"));
		Assert.Contains("Ending finished", log);
		// Only Peace starts the ergophobia timer.
		Assert.Equal(ending == Ending.Peace, Game.IsInvoking("OnErgophobiaTimerElapsed"));
	}

	[Fact]
	public void PentagramsRewardHidesTheHappyDemonsPosterAndTheTenthEndingBringsThePassport()
	{
		// Nine endings are unlocked here, so Pentagram becomes the tenth.
		Unlocked(Ending.HappyDemon, Ending.Peace, Ending.Broken, Ending.Nuke, Ending.Panda, Ending.Ocean, Ending.Bender, Ending.Past, Ending.Future);
		Assert.False(Host.Find("Widget - Passport/Passport").activeSelf);
		Assert.True(Host.Find("Poster HappyDemon/Art").activeSelf);
		Play(Ending.Pentagram, 1);
		host.Use("ResetSwitch");
		// The switch after Pentagram leads to a reward, and HappyDemon's poster art is hidden at
		// once.
		Assert.Equal(Game.Mode.EndingReward, Mode);
		Assert.False(Host.Find("Poster HappyDemon/Art").activeSelf);
		host.Wait(1.5f);
		host.Hold("Poster Pentagram", 1);
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.True(Host.Find("Poster Pentagram/Art").activeSelf);
		Assert.False(Host.Find("Poster HappyDemon/Art").activeSelf);
		Assert.True(Host.Find("Widget - Passport/Passport").activeSelf);
	}

	[Fact]
	public void ClearingTheSaveRestartsALockedRoom()
	{
		Unlocked(System.Enum.GetValues(typeof(Ending)).Cast<Ending>().ToArray());
		host.Call("EndingMenu ClearSave");
		// The mode is Restarting straight away and the saved key is deleted; after 4 s the room
		// has no posters and no completed endings.
		Assert.Equal(Game.Mode.Restarting, Mode);
		Assert.False(PlayerPrefs.HasKey("ENDINGS"));
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.False(Host.Find("Poster Peace/Art").activeSelf);
		Assert.Equal(0, Get<Endings>("Endings").GetCompletedEndingsCount());
	}

	[Fact]
	public void EndingsSaveTheirUnlocksAndCoffeeIsDueOnceAllOthersButTheParableAreUnlocked()
	{
		var endings = Get<Endings>("Endings");
		// With nothing saved, Load returns false.
		Assert.False(endings.Load());
		// Coffee is due once every ending but Coffee and the parable is unlocked.
		foreach (var info in endings.endingInfos) info.isUnlocked = info.ending != Ending.Coffee && info.ending != Ending.StanleyParable;
		Assert.True(endings.ShouldDoCoffeeEnding());
		endings.Save();
		// This change is not saved, so the restart reloads Peace as unlocked.
		endings.Get(Ending.Peace).isUnlocked = false;
		Assert.False(endings.ShouldDoCoffeeEnding());
		Restart();
		endings = Get<Endings>("Endings");
		Assert.True(endings.Get(Ending.Peace).isUnlocked);
		Assert.Equal(endings.GetEndingsCount() - 1, endings.GetCompletedEndingsCount());
		// (1 << 30) - 2 sets bits 1 through 29 and leaves bit 0 clear; subtracting the parable's
		// bit clears that bit too.
		Assert.Equal((1 << 30) - 2 - (1 << (int)Ending.StanleyParable), endings.GetSaveState());
		endings.Get(Ending.Coffee).isUnlocked = true;
		// Once Coffee itself is unlocked, it is no longer due.
		Assert.False(endings.ShouldDoCoffeeEnding());
	}

	[Fact]
	public void ASecondEndingIsRefusedWhileOneIsPendingOrPlaying()
	{
		Unlocked();
		// The second request is refused while the first is pending; setting the mode back to
		// Playing still does not let Bender through, so only the Illuminati line is logged.
		Game.SetModeEnding(Ending.Illuminati);
		Game.SetModeEnding(Ending.Bender);
		Game.state.Mode = Game.Mode.Playing;
		Game.SetModeEnding(Ending.Bender);
		host.Wait(2);
		Assert.Equal(new[] { "Ending: Illuminati" }, log.Where(l => l.StartsWith("Ending:")));
		Assert.IsType<IlluminatiEnding>(Game.activeEnding);
	}

	[Fact]
	public void TheSwitchRewardsOnlyAFinishedEndingNotYetUnlocked()
	{
		Unlocked(Ending.Pentagram);
		// Illuminati is played without its button, so the switch restarts the room with no reward.
		Play(Ending.Illuminati, 2);
		host.Use("ResetSwitch");
		Assert.Equal(Game.Mode.Restarting, Mode);
		host.Wait(4);
		// Pentagram is already unlocked, so its finish also leads to a plain restart.
		Play(Ending.Pentagram, 1);
		host.Use("ResetSwitch");
		Assert.Equal(Game.Mode.Restarting, Mode);
		host.Wait(4);
		// Panda is finished and not yet unlocked, so only it is rewarded, and the reward is logged
		// to analytics once.
		Play(Ending.Panda, 1);
		host.Use("ResetSwitch");
		Assert.Equal(Game.Mode.EndingReward, Mode);
		Assert.Single(log, l => l.StartsWith("Analytics: EndingReward"));
	}
}
