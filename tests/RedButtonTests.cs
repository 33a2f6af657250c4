/*
 * Tests of which widgets each press of the big red button reveals or hides, of the twentieth press
 * starting the Broken ending, and of a second reveal of a widget only logging a warning.
 */
using Example;
using Xunit;

public class RedButtonTests : RoomTest
{
	static WidgetMode ModeOf<T>(string name) where T : Widget { return Get<T>(name).mode; }

	/// <summary>
	/// Each press follows the last with no wait in between.
	/// </summary>
	void Press(int times) { for (int i = 0; i < times; i++) host.Use("BigRedButton"); }

	[Fact]
	public void PressesRevealTheRoomAndTheTwentiethBreaksIt()
	{
		SkipIntro();
		// The first press locks the passport and starts revealing the nuke switch and the hidden
		// arrows.
		Press(1);
		Assert.Equal(WidgetMode.Locked, ModeOf<Passport>("Passport"));
		Assert.Equal(WidgetMode.Revealing, ModeOf<NukeSwitch>("NukeSwitch"));
		Assert.Equal(WidgetMode.Revealing, ModeOf<HiddenArrows>("HiddenArrows"));
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Revealed, ModeOf<HiddenArrows>("HiddenArrows"));
		// The second press reveals the Roman numerals and hides the arrows again.
		Press(1);
		Assert.Equal(WidgetMode.Revealing, ModeOf<RomanNumeralsPanel>("RomanNumerals"));
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Unrevealed, ModeOf<HiddenArrows>("HiddenArrows"));
		// Running totals: the screwdriver drawer appears on press 8, the hammer drawer on press
		// 16, and press 20 breaks the room.
		Press(5);
		Assert.Equal(WidgetMode.Unrevealed, ModeOf<ScrewdriverDrawer>("ScrewdriverDrawer"));
		Press(1);
		Assert.NotEqual(WidgetMode.Unrevealed, ModeOf<ScrewdriverDrawer>("ScrewdriverDrawer"));
		Press(7);
		Assert.Equal(WidgetMode.Unrevealed, ModeOf<HammerDrawer>("HammerDrawer"));
		Press(1);
		Assert.NotEqual(WidgetMode.Unrevealed, ModeOf<HammerDrawer>("HammerDrawer"));
		Press(3);
		Assert.DoesNotContain("Ending: Broken", log);
		Press(1);
		host.Wait(5);
		Assert.Contains("Ending: Broken", log);
		Assert.Contains("Ending finished", log);
		Assert.Contains("animation ending_broken", Host.Show("Screen"));
		// After the break the lighting is below half intensity.
		Assert.True(Get<LightmapInterpolationManager>("Lighting").GlobalLightIntensity < 0.5f);
		AssertNoErrors();
	}

	[Fact]
	public void ARedundantRevealOnlyWarns()
	{
		SkipIntro();
		var nuke = Get<NukeSwitch>("NukeSwitch");
		nuke.Reveal();
		nuke.Reveal();
		Assert.Contains(log, l => l.StartsWith("Warning") && l.Contains("Ignoring redundant reveal"));
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Revealed, nuke.mode);
	}
}
