/*
 * Tests of the room's input panels and puzzles. Each press uses a named child of a panel through
 * host. The game logs each entry as "Full Input" and the screen shows it; finished codes reveal
 * widgets or start endings, checked through widget modes, the log and the clips that are playing.
 * The constructor starts a new run on a save with no endings, so the room opens in Playing. Reveal
 * forces widgets out instead of solving whatever would reveal them.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

/// <summary>Screen codes, keypads and the room's puzzles: each press reaching the game, the codes of Game.PushScreenInput,
/// the throw switch, 7x7, hidden arrows, counter, clock, clock panel, wings panel and word wheels.</summary>
public class PuzzleTests : RoomTest
{
	/// <summary>A later run (a save with nothing unlocked), so no intro plays.</summary>
	public PuzzleTests()
	{
		PlayerPrefs.SetInt("ENDINGS", 0);
		// Written to the file before Restart so the new run reads it.
		PlayerPrefs.Save();
		Restart();
		host.Frames(2);
		Assert.Equal(Game.Mode.Playing, Mode);
	}

	/// <summary>Reveals the widgets (as their code, press or screwdriver would) and lets the reveals play.</summary>
	void Reveal(params string[] names)
	{
		// All reveals start in the same frame, so one wait covers them.
		foreach (var name in names) Get<Widget>(name).Reveal();
		host.Wait(1.5f);
	}

	void Enter(string panel, string keys)
	{
		foreach (var key in keys.Split(' ')) host.Use(panel + "/" + key);
	}

	/// <summary>A serialized field of the scene (what the scene file would hold).</summary>
	static object Field(object target, string name)
	{
		// Looks the field up on the runtime type, public or not, so tests can read values the
		// scene sets without a public member.
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	static string Screen { get { return Get<ScreenController>("Screen").InputDisplayText; } }
	static WidgetMode ModeOf(string name) { return Get<Widget>(name).mode; }
	/// <summary>
	/// True if any source in the scene is playing a clip with that name.
	/// </summary>
	static bool Playing(string clip) { return UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip && s.clip.name == clip); }

	[Fact]
	public void EachKeySendsItsValueAndAnotherPanelStartsANewEntryOfItsLength()
	{
		Reveal("RomanNumerals", "RGBYPanel", "TenDigitKeypad", "BinaryKeypad", "GreenButtons", "FourDigitKeypad", "PianoKeypad", "TimeMachineKeypad");
		// panel | keys | the entry after them | the screen then (none after a full code: it blinks its error)
		var presses = new[]
		{
			"RomanNumerals|III I II|312|3 1 2 _ _ _ ",
			"RGBYPanel|B Y|BY|▪ ▪ _ _ ",
			"RGBYPanel|R G|BYRG|",
			"TenDigitKeypad|9 8 7|987|9 8 7 _ ",
			"TenDigitKeypad|6|9876|",
			"TenDigitKeypad|5 4 3 2|5432|",
			"TenDigitKeypad|1 0|10|1 0 _ _ ",
			"BinaryKeypad|1 0|10|1 0 _ _ _ _ _ ",
			"GreenButtons|TL TR BL|TLTRBL|▪ ▪ ▪ _ ",
			"GreenButtons|BR|TLTRBLBR|",
			"FourDigitKeypad|4 3 2|432|4 3 2 _ ",
			"FourDigitKeypad|1|4321|",
			"PianoKeypad|L M R|LMR|▪ ▪ ▪ _ _ _ _ _ ",
		};
		// Rows run in order and each builds on the last. B Y then R G on the same panel give BYRG.
		// 987 then 6 complete 9876, and 5432 then starts a fresh entry. Moving to another panel
		// starts an entry sized for it: 1 0 shows four slots on the ten-digit keypad but seven on
		// the binary one. Colour keys show ▪ in place of the value.
		foreach (var p in presses.Select(l => l.Split('|')))
		{
			Enter(p[0], p[1]);
			Assert.Equal("Full Input: " + p[2], log.Last(l => l.StartsWith("Full Input")));
			// An empty expected screen skips the check, because after a full code the screen
			// blinks its error.
			if (p[3] != "") Assert.Equal(p[3], Screen);
		}
		// The time-machine key logs its entry as 0 and leaves the screen empty.
		Enter("TimeMachineKeypad", "Past");
		Assert.Equal("Full Input: 0", log.Last(l => l.StartsWith("Full Input")));
		Assert.Equal("", Screen);
	}

	[Fact]
	public void AWrongCodeBlinksItsErrorWithTheErrorSoundUntilTheNextPress()
	{
		Reveal("RomanNumerals");
		// Five presses fill five of the six slots.
		Enter("RomanNumerals", "I I I I I");
		Assert.Equal("1 1 1 1 1 _ ", Screen);
		// The sixth press completes the entry. The screen masks it and shows the error, and the
		// error sound plays.
		Enter("RomanNumerals", "I");
		host.Wait(0.2f);
		Assert.Equal("▪ ▪ ▪ ▪ ▪ ▪ INVALID NUMERALS", Screen);
		Assert.True(Playing("screenInputIncorrect"));
		// The error then blinks: the display goes off after another 0.2 s and comes back 0.2 s
		// later.
		host.Wait(0.2f);
		Assert.False(Game.screenWidget.IsDisplayingInput);
		host.Wait(0.2f);
		Assert.True(Game.screenWidget.IsDisplayingInput);
		// The next press starts a new entry and the display stays on, so the blinking has stopped.
		Enter("RomanNumerals", "II");
		Assert.Equal("2 _ _ _ _ _ ", Screen);
		host.Wait(0.3f);
		Assert.True(Game.screenWidget.IsDisplayingInput);
		// This completes a second six-digit entry. After 1.5 s the screen shows an empty entry
		// with the display on.
		Enter("RomanNumerals", "I I I I I");
		host.Wait(1.5f);
		Assert.Equal("_ _ _ _ _ _ ", Screen);
		Assert.True(Game.screenWidget.IsDisplayingInput);
	}

	[Fact]
	public void RevealCodesOpenTheirWidgets()
	{
		Reveal("RomanNumerals", "TenDigitKeypad");
		Enter("RomanNumerals", "III I II II I III");
		// The keypad takes four-digit entries, so these twelve presses are three codes: 8267, 8008
		// and 2001.
		Enter("TenDigitKeypad", "8 2 6 7 8 0 0 8 2 0 0 1");
		host.Wait(1.5f);
		foreach (var name in new[] { "GreenButtons", "ThrowSwitch", "FourDigitKeypad", "SevenBySeven", "TimeMachineKeypad", "WordWheel1", "WordWheel3" })
			Assert.Equal(WidgetMode.Revealed, ModeOf(name));
		Enter("GreenButtons", "TR BR BR TR");
		Enter("FourDigitKeypad", "3 1 2 1");
		host.Wait(1.5f);
		foreach (var name in new[] { "D4Drawer", "Counter", "PianoKeypad" })
			Assert.Equal(WidgetMode.Revealed, ModeOf(name));
		// Afterwards the private source field of Music.instance holds the piano clip.
		Assert.Equal("piano", ((AudioSource)Field(Music.instance, "source")).clip.name);
		AssertNoErrors();
	}

	[Fact]
	public void TheKeyholeAndCouplerColoursAskWhenTheyCannotAct()
	{
		Reveal("RGBYPanel");
		// With nothing to act on, YYYY shows ??? and plays the bad-time sound.
		Enter("RGBYPanel", "Y Y Y Y");
		host.Wait(0.2f);
		Assert.EndsWith("???", Screen);
		Assert.True(Playing("screenInputBadTime"));
		Reveal("GreenButtons");
		// Once the green buttons are out, the same code reveals their keyhole. A third entry has
		// nothing left to do and asks again.
		Enter("RGBYPanel", "Y Y Y Y");
		Assert.True(Get<GreenButtonsPanel>("GreenButtons").IsKeyholeRevealed);
		Assert.True(Host.Find("GreenButtons/Keyhole").activeSelf);
		Enter("RGBYPanel", "Y Y Y Y");
		host.Wait(0.2f);
		Assert.EndsWith("???", Screen);
		host.Wait(1.5f);
		var drawer = Get<TopDrawer>("TopDrawer");
		Assert.NotEqual(WidgetMode.Revealed, drawer.mode);
		// RYYB asks while the top drawer is not revealed and shows the coupler once it is.
		Enter("RGBYPanel", "R Y Y B");
		host.Wait(0.2f);
		Assert.EndsWith("???", Screen);
		Reveal("TopDrawer");
		Enter("RGBYPanel", "R Y Y B");
		Assert.True((bool)Field(drawer, "isCouplerRevealed"));
	}

	[Theory]
	[InlineData("RGBYPanel", "G R Y B", "YinYang")]
	[InlineData("BinaryKeypad", "0 0 1 0 1 1 0", "Bender")]
	[InlineData("BinaryKeypad", "1 0 0 1 0 0 0", "Ocean")]
	[InlineData("GreenButtons", "BL TL TL BL", "SpaceInvader")]
	[InlineData("FourDigitKeypad", "1 2 4 4", "BlackHole")]
	[InlineData("PianoKeypad", "R R M L L L M R", "Asteroid")]
	[InlineData("TimeMachineKeypad", "Past", "Past")]
	[InlineData("TimeMachineKeypad", "Future", "Future")]
	public void EndingCodesStartTheirEnding(string panel, string keys, string ending)
	{
		Reveal(panel);
		Enter(panel, keys);
		host.Wait(0.5f);
		Assert.Contains("Ending: " + ending, log);
		// The time-machine endings set the clock to time travel; every other ending listed here
		// sets it running.
		Assert.Equal(panel == "TimeMachineKeypad" ? ClockMode.TimeTravel : ClockMode.Run, Get<Clock>("Clock").ClockMode);
	}

	[Fact]
	public void TheScrewdriverOpensTheColourAndClockPanelsAndTheHammerLoosensTheClock()
	{
		Reveal("ScrewdriverDrawer", "HammerDrawer");
		// Using the screwdriver on each set of screws reveals that panel.
		host.Use("Screwdriver");
		host.Wait(0.5f);
		host.Use("RGBYPanelScrews");
		host.Wait(1);
		host.Use("ClockPanelScrews");
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Revealed, ModeOf("RGBYPanel"));
		Assert.Equal(WidgetMode.Revealed, ModeOf("ClockPanel"));
		host.Key("cancel");
		host.Wait(0.5f);
		host.Use("Hammer");
		host.Wait(0.5f);
		host.Use("Clock");
		host.Wait(1);
		// The hammer switches the clock to manual and turns on the hour hand, which is off while
		// the clock shows the time.
		Assert.Equal(ClockMode.Manual, Get<Clock>("Clock").ClockMode);
		Assert.True(Get<Clock>("Clock").hourHand.enabled);
	}

	[Fact]
	public void TheThrowSwitchRevealsOneSideEachWay()
	{
		Reveal("ThrowSwitch");
		// Right reveals the binary keypad and the black-light drawer but not the ten-digit keypad.
		host.Use("ThrowSwitch/Right");
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Revealed, ModeOf("BinaryKeypad"));
		Assert.Equal(WidgetMode.Revealed, ModeOf("BlackLightDrawer"));
		Assert.Equal(WidgetMode.Unrevealed, ModeOf("TenDigitKeypad"));
		// A second Right is not used, and Left then starts revealing the other side.
		host.Use("ThrowSwitch/Right");
		Assert.NotEqual(UseResult.Used, Game.CurrUseContext.result);
		host.Use("ThrowSwitch/Left");
		Assert.Equal(WidgetMode.Revealing, ModeOf("TenDigitKeypad"));
	}

	[Fact]
	public void TheSevenBySevenDiamondOpensTheRevealedD4DrawerOnce()
	{
		// These are the twelve cells at row-plus-column distance 3 from the centre R3C3, a diamond
		// outline on the 7x7 grid.
		var diamond = "R0C3 R1C2 R1C4 R2C1 R2C5 R3C0 R3C6 R4C1 R4C5 R5C2 R5C4 R6C3";
		Reveal("SevenBySeven");
		Enter("SevenBySeven", diamond);
		// Entering the diamond while the drawer is unrevealed opens nothing.
		Assert.Equal(WidgetMode.Unrevealed, ModeOf("D4Drawer"));
		Reveal("D4Drawer");
		Enter("SevenBySeven", "R3C3");
		Assert.False(Get<D4Drawer>("D4Drawer").IsOpened);
		Enter("SevenBySeven", "R3C3");
		// The drawer opens on the second centre press, not the first, and afterwards On7x7Diamond
		// reports false.
		Assert.True(Get<D4Drawer>("D4Drawer").IsOpened);
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Revealed, Get<Diamond>("Diamond").mode);
		Assert.False(Game.On7x7Diamond());
	}

	[Fact]
	public void AllHiddenButtonsRevealTheThreeByFiveWhichKeeps8267FromTheSevenBySeven()
	{
		// The first red button press reveals the hidden arrows.
		host.Use("BigRedButton");
		host.Wait(1.5f);
		Enter("HiddenArrows", "Up Down Left Up");
		// Four arrows are not used, and the fifth completes the sequence that reveals the
		// three-by-five.
		Assert.NotEqual(UseResult.Used, Game.CurrUseContext.result);
		Assert.Equal(WidgetMode.Unrevealed, ModeOf("ThreeByFive"));
		Enter("HiddenArrows", "Right");
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Revealed, ModeOf("ThreeByFive"));
		Reveal("TenDigitKeypad");
		// With the three-by-five out, 8267 still reveals the four-digit keypad but no longer the
		// seven-by-seven.
		Enter("TenDigitKeypad", "8 2 6 7");
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Revealed, ModeOf("FourDigitKeypad"));
		Assert.Equal(WidgetMode.Unrevealed, ModeOf("SevenBySeven"));
	}

	[Fact]
	public void TheCounterCountsPressesFasterWhileHeldAndOtherSubmitsResetIt()
	{
		Reveal("Counter");
		var counter = Get<Counter>("Counter");
		host.Use("Counter/GreyButton");
		host.Wait(0.3f);
		Assert.Equal(1, counter.count);
		// The count is shown as three wheel digits.
		Assert.Contains("wheels 0 0 1", Host.Show("Counter"));
		host.Hold("Counter/GreyButton", 5);
		// 2 a second for 2 s, 5 a second for 2 s, then faster: well above the first speed's 10.
		Assert.InRange(counter.count, 22, 32);
		// Red submits the count and resets it to 0.
		host.Use("Counter/RedButton");
		host.Wait(1.5f);
		Assert.Equal(0, counter.count);
		Assert.Contains("wheels 0 0 0", Host.Show("Counter"));
		// 665 plus one press submits 666, which reveals the five-by-five and starts no ending.
		counter.count = 665;
		host.Use("Counter/GreyButton");
		host.Use("Counter/RedButton");
		host.Wait(2.5f);
		Assert.Equal(WidgetMode.Revealed, ModeOf("FiveByFive"));
		Assert.Equal(0, counter.count);
		Assert.DoesNotContain(log, l => l.StartsWith("Ending"));
	}

	[Fact]
	public void TheCounterCarriesIntoTheNextWheelAndSubmitsTheLastThreeDigits()
	{
		Reveal("Counter");
		var counter = Get<Counter>("Counter");
		// 1099 plus one carries to 1100, and the wheels show only its last three digits, 1 0 0.
		counter.count = 1099;
		host.Use("Counter/GreyButton");
		host.Wait(0.3f);
		Assert.Contains("wheels 1 0 0", Host.Show("Counter"));
		// 1275 plus one press submits 1276, whose last three digits start the Panda ending.
		counter.count = 1275;
		host.Use("Counter/GreyButton");
		host.Use("Counter/RedButton");
		host.Wait(1.5f);
		Assert.Contains("Ending: Panda", log);
		Assert.Equal(0, counter.count);
	}

	[Fact]
	public void TheClockShowsTheLocalTimeAndEachSecond()
	{
		var clock = Get<Clock>("Clock");
		var seconds = clock.Seconds;
		var until = DateTime.Now.AddSeconds(3);
		while (clock.Seconds == seconds && DateTime.Now < until) host.Wait(0.2f);
		var now = DateTime.Now.TimeOfDay;
		Assert.NotEqual(seconds, clock.Seconds);
		// Within a day's wrap: -2..2 s, shifted to 0..4, also across midnight either way.
		Assert.InRange((clock.Hours * 3600 - now.TotalSeconds + 86400 + 2) % 86400, 0, 4);
		Assert.False(clock.hourHand.enabled);
	}

	[Fact]
	public void LooseHandsSnapToThirtyDegreesAndAllThreeLockedAtSixStartPoltergeist()
	{
		var clock = Get<Clock>("Clock");
		// Manual mode turns the clock's collider off at once, and the wait lets the switch finish.
		clock.ClockMode = ClockMode.Manual;
		Assert.False(clock.GetComponent<Collider>().enabled);
		host.Wait(1.5f);
		var dial = Host.Find("Clock/hourHandDial").transform;
		// Each mark sits on a circle of radius 0.1 in the dial's local YZ plane, with the angle
		// measured from +Y toward +Z. Holding a mark drags the hand there.
		foreach (var angle in new[] { 47f, 160f, 176f })
		{
			var mark = new GameObject("at " + angle).transform;
			mark.SetParent(dial, false);
			mark.localPosition = new Vector3(0, Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * 0.1f;
		}
		host.Hold("Clock/hourHandDial/at 47", 0.2f);
		// 47 snaps to 60, the nearest multiple of 30.
		Assert.Equal(60f, clock.hourHand.Angle);
		host.Hold("Clock/hourHandDial/at 160", 0.2f);
		// 160 snaps to 150.
		Assert.Equal(150f, clock.hourHand.Angle);
		host.Hold("Clock/hourHandDial/at 176", 0.2f);
		host.Hold("Clock/minuteHandDial/6", 0.2f);
		// 176 snaps to 180, the six. The ending waits until all three hands point at six.
		Assert.Equal(180f, clock.hourHand.Angle);
		Assert.DoesNotContain("Ending: Poltergeist", log);
		host.Hold("Clock/secondHandDial/6", 0.2f);
		host.Wait(0.5f);
		Assert.Contains("Ending: Poltergeist", log);
	}

	[Fact]
	public void TheClockPanelLightsAtTwelveAndItsPunchcardCodeStartsDeathStar()
	{
		Reveal("ClockPanel", "RomanNumerals");
		var clock = Get<Clock>("Clock");
		clock.ClockMode = ClockMode.Manual;
		host.Wait(1.5f);
		foreach (var hand in new[] { "hour", "minute", "second" })
			host.Hold("Clock/" + hand + "HandDial/12", 0.2f);
		host.Wait(1.5f);
		var panel = Get<ClockPanel>("ClockPanel");
		// With all three hands at twelve the panel lights and reveals the punchcard, whose code is
		// six digits from 1 to 3.
		Assert.Equal("litLightMaterial", ((Renderer)Field(panel, "secondLight")).sharedMaterial.name);
		Assert.Equal(WidgetMode.Revealed, ModeOf("Punchcard"));
		Assert.Matches("^[123]{6}$", panel.PunchcardCode);
		// Each digit d shows on the punchcard as d letters I, so a code starting 31 shows "III"
		// and then "I".
		Assert.EndsWith(string.Join(", ", panel.PunchcardCode.Select(c => "text \"" + new string('I', c - '0') + "\"")), Host.Show("Punchcard"));
		// Each digit is entered as the Roman numeral key with that many I's.
		Enter("RomanNumerals", string.Join(" ", panel.PunchcardCode.Select(c => new string('I', c - '0'))));
		host.Wait(0.5f);
		Assert.Contains("Ending: DeathStar", log);
	}

	[Fact]
	public void ThePanelLightsOnlyWithinFifteenDegreesOfTwelve()
	{
		Reveal("ClockPanel");
		var clock = Get<Clock>("Clock");
		clock.ClockMode = ClockMode.Manual;
		var light = (Renderer)Field(Get<ClockPanel>("ClockPanel"), "hourLight");
		// Lit within 15 degrees either side of twelve, for angles given either way round.
		foreach (var angle in new[] { 14f, 16f, -14f, -16f })
		{
			// The angle is set directly, and one frame lets the panel update its light.
			clock.hourHand.Angle = angle;
			host.Frames(1);
			// 14 and -14 are lit; 16 and -16 are dim.
			Assert.Equal(Math.Abs(angle) < 15 ? "litLightMaterial" : "dimLightMaterial", light.sharedMaterial.name);
		}
	}

	[Fact]
	public void TheWingsOpenOnBothCodesAndTheDiamondInTheirSlotArmsSandworm()
	{
		Reveal("RGBYPanel", "TenDigitKeypad", "D4Drawer");
		// The colour code reveals the wings panel without its slot, and 8020 then shows the slot.
		Enter("RGBYPanel", "Y R B B");
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Revealed, ModeOf("WingsPanel"));
		Assert.False(Host.Find("WingsPanel/WingsSlot").activeSelf);
		Enter("TenDigitKeypad", "8 0 2 0");
		host.Wait(1.5f);
		Assert.True(Host.Find("WingsPanel/WingsSlot").activeSelf);
		// With the slot empty, the button starts no ending.
		host.Use("WingsPanel/Button");
		host.Wait(1.5f);
		Assert.DoesNotContain(log, l => l.StartsWith("Ending"));
		Get<D4Drawer>("D4Drawer").Open();
		host.Wait(1.5f);
		host.Use("Diamond");
		host.Wait(0.5f);
		// The diamond from the drawer goes into the slot and is locked there, and the button then
		// starts the ending.
		host.Use("WingsPanel/WingsSlot");
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Locked, Get<Diamond>("Diamond").mode);
		host.Use("WingsPanel/Button");
		host.Wait(2);
		Assert.Contains("Ending: Sandworm", log);
	}

	[Fact]
	public void EachWingsSourceCountsOnceInEitherOrder()
	{
		var wings = Get<WingsPanel>("WingsPanel");
		wings.DoNextActivate(WingsPanel.WingsPanelActionSources.Keypad);
		host.Wait(1.5f);
		// A second keypad activation adds nothing. The slot appears only when a colour activation
		// follows.
		wings.DoNextActivate(WingsPanel.WingsPanelActionSources.Keypad);
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Revealed, wings.mode);
		Assert.False(Host.Find("WingsPanel/WingsSlot").activeSelf);
		wings.DoNextActivate(WingsPanel.WingsPanelActionSources.Color);
		Assert.True(Host.Find("WingsPanel/WingsSlot").activeSelf);
	}

	[Fact]
	public void WordWheelsSpinOneStepAUseAndARestartSetsThemBack()
	{
		Reveal("TenDigitKeypad");
		// 2001 reveals the word wheels.
		Enter("TenDigitKeypad", "2 0 0 1");
		host.Wait(1.5f);
		var wheel = Get<WordWheelWidget>("WordWheel2");
		host.Use("WordWheel2");
		// Two uses with no wait between them leave the index at 1.
		host.Use("WordWheel2");
		host.Wait(0.3f);
		Assert.Equal(1, wheel.index);
		// From index 9 the next step goes to 0.
		wheel.index = 9;
		host.Use("WordWheel2");
		host.Wait(0.3f);
		Assert.Equal(0, wheel.index);
		host.Use("WordWheel2");
		host.Wait(0.3f);
		// After a use the switch restarts the room. Within 5 s the wheel is back at 0 and
		// unrevealed, and no widget is left restarting.
		host.Use("ResetSwitch");
		host.Wait(5);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.Equal(0, wheel.index);
		Assert.Equal(WidgetMode.Unrevealed, wheel.mode);
		Assert.Empty(Game.widgetsStillRestarting);
	}
}
