/*
 * Checks holdables, tools and slots through the use pointer: picking things up, carrying them
 * before the camera, putting them down, combining tools with targets, the trash can and the coffee
 * cup. Each test starts past the intro and records the subtitles shown. Results are read from
 * Game.CurrUseContext after each use, and waits give the put-down and reveal animations time to
 * land before positions and modes are checked.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>Holdables, tools and slots: picking up, combining, putting down, and the rules of UseContext and the trash can.</summary>
public class ItemTests : RoomTest
{
	/// <summary>
	/// Filled by the handler subscribed in the constructor, one entry for each subtitle text.
	/// </summary>
	protected readonly List<string> subtitles = new List<string>();

	public ItemTests()
	{
		SkipIntro();
		Game.SubtitlesChanged += (text, time) => subtitles.Add(text);
	}

	/// <summary>Reveals the widget (as its code or press would) and takes the tool from it.</summary>
	protected T Take<T>(string widget, string tool) where T : Holdable
	{
		// A null widget means the tool is already out; either way the 1.5 s wait covers a reveal
		// before the pickup.
		if (widget != null) Get<Widget>(widget).Reveal();
		host.Wait(1.5f);
		host.Use(tool);
		host.Wait(0.5f);
		Assert.Equal(WidgetMode.HeldIdle, Get<T>(tool).mode);
		return Get<T>(tool);
	}

	UseResult Result { get { return Game.CurrUseContext.result; } }

	[Fact]
	public void AHeldItemIsCarriedBeforeTheCameraAndCancelPutsItDown()
	{
		var gasmask = Get<Gasmask>("Gasmask");
		var home = gasmask.transform.parent;
		host.Use("Gasmask");
		Assert.Same(gasmask, Game.pointer.AttachedHoldable);
		Assert.Same(Camera.main.transform, gasmask.transform.parent);
		// Cancel empties the hand at once, but the item is back in its slot, at local zero, only
		// after the half-second return.
		host.Key("cancel");
		Assert.Null(Game.pointer.AttachedHoldable);
		host.Wait(0.5f);
		Assert.Same(home, gasmask.transform.parent);
		Assert.Equal(Vector3.zero, gasmask.transform.localPosition);
		Assert.Equal(WidgetMode.Revealed, gasmask.mode);
	}

	[Fact]
	public void AnIdleToolUsedOnNothingGoesToItsFocusPointWithTheFailedCombine()
	{
		Get<Diamond>("Diamond").Reveal();
		var diamond = Take<Diamond>(null, "Diamond");
		// With nothing under the pointer the target is null, yet the result is Used: the tool
		// plays its failed combine and is back idle before the camera after a second.
		host.Use("Game");
		Assert.Null(Game.CurrUseContext.target);
		Assert.Equal(UseResult.Used, Result);
		Assert.False(diamond.IsIdle);
		Assert.True(diamond.audioSource.isPlaying);
		host.Wait(1);
		Assert.True(diamond.IsIdle);
		Assert.Same(Camera.main.transform, diamond.transform.parent);
	}

	[Fact]
	public void HoldingTheGasmaskTheResetSwitchRestartsAndEveryHoldableGoesHome()
	{
		host.Use("Paperball1");
		host.Key("cancel");
		host.Use("Gasmask");
		host.Use("ResetSwitch");
		Assert.Equal(Game.Mode.Restarting, Mode);
		// The restart empties the hand, and within 4 s every holdable is back home, the paperball
		// at local y 0.04 in its spot.
		Assert.Null(Game.pointer.AttachedHoldable);
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.Equal("GasmaskSpot", Get<Gasmask>("Gasmask").transform.parent.name);
		Assert.Equal(new Vector3(0, 0.04f, 0), Get<Paperball>("Paperball1").transform.localPosition);
	}

	[Fact]
	public void ThreeBallsInTheCanStartLitterBugAndARestartBringsThemBack()
	{
		// Each ball goes into the next slot of the can, In1, In2 and so on, and is locked there
		// with its collider off.
		for (int i = 1; i <= 3; i++)
		{
			host.Use("Paperball" + i);
			host.Use("TrashCan");
		}
		var ball = Get<Paperball>("Paperball1");
		Assert.Equal("In1", ball.transform.parent.name);
		Assert.Equal("In2", Get<Paperball>("Paperball2").transform.parent.name);
		Assert.Equal(WidgetMode.Locked, ball.mode);
		Assert.False(ball.GetComponent<Collider>().enabled);
		Assert.Contains("Ending: LitterBug", log);
		Assert.Contains("Achievement unlocked: ACH_ON_FIRE", log);
		// Waits a second at a time, at most 40, for the LitterBug ending to finish.
		for (int i = 0; i < 40 && Mode != Game.Mode.EndingFinished; i++) host.Wait(1);
		Assert.Equal(Game.Mode.EndingFinished, Mode);
		Game.RestartScene();
		// The ball is still in the can as RestartScene returns, and is back at its spot with its
		// collider on by 1.2 s.
		Assert.Equal("In1", ball.transform.parent.name);
		host.Wait(1.2f);
		Assert.Equal("PaperballSpot1", ball.transform.parent.name);
		Assert.True(ball.GetComponent<Collider>().enabled);
		Assert.Empty(Game.widgetsStillRestarting);
		AssertNoErrors();
	}

	[Fact]
	public void ABinnedBallCannotBeTakenOutAndAFloorBallNeedsNoDelay()
	{
		host.Use("Paperball1");
		host.Use("TrashCan");
		host.Use("Paperball1");
		Assert.Null(Game.pointer.AttachedHoldable);
		// A ball that never left its spot needs no restart delay; only the binned one does.
		Assert.False(Get<Paperball>("Paperball2").OnRestartScene());
		Assert.True(Get<Paperball>("Paperball1").OnRestartScene());
	}

	[Fact]
	public void TheHammerHitsTheClockAndPriesTheTopDrawerOpenOnce()
	{
		Take<Hammer>("HammerDrawer", "Hammer");
		host.Use("Clock");
		host.Wait(1);
		Assert.Equal(ClockMode.Manual, Get<Clock>("Clock").ClockMode);
		var drawer = Get<TopDrawer>("TopDrawer");
		host.Use("TopDrawer");
		// The first use on the drawer targets its hammer target and not the drawer, and once pried
		// open that target is disabled, so a second use reaches the drawer itself.
		Assert.IsType<TopDrawerHammerTarget>(Game.CurrUseContext.target);
		host.Wait(2);
		Assert.Equal(WidgetMode.Revealed, drawer.mode);
		Assert.True(Get<Receiver>("Receiver").IsRevealed);
		Assert.Equal(WidgetMode.Revealed, Get<MorseCodeBook>("MorseCodeBook").mode);
		Assert.Equal(WidgetMode.Revealed, Get<FloppyDisk>("FloppyDisk").mode);
		Assert.False(Get<TopDrawerHammerTarget>("HammerTarget").enabled);
		// The drawer's restart state stays the same after the second use, so the prying happens
		// only once.
		Assert.Equal("No_Coupler_Rest", drawer.GetRestartState());
		host.Use("TopDrawer");
		Assert.Same(drawer, Game.CurrUseContext.target);
		host.Wait(2);
		Assert.Equal("No_Coupler_Rest", drawer.GetRestartState());
		AssertNoErrors();
	}

	[Fact]
	public void TheScrewdriverOpensItsTargetOnlyWhileTheWidgetIsUnrevealed()
	{
		var screwdriver = Take<Screwdriver>("ScrewdriverDrawer", "Screwdriver");
		host.Use("ClockPanelScrews");
		Assert.Equal(UseResult.Used, Result);
		host.Wait(2);
		Assert.Equal(WidgetMode.Revealed, Get<ClockPanel>("ClockPanel").mode);
		Assert.True(screwdriver.IsIdle);
		host.Use("ClockPanelScrews");
		Assert.Equal(UseResult.None, Result);
		Assert.True(screwdriver.IsIdle);
	}

	void Spin(string wheel, int steps)
	{
		// Each step is one use and 0.3 s for the wheel to turn.
		for (int i = 0; i < steps; i++) { host.Use(wheel); host.Wait(0.3f); }
	}

	[Fact]
	public void WheelsAtTheWordRevealTheKeyThatGoesBackToItsWheelAndTurnsInTheKeyhole()
	{
		Get<Widget>("TenDigitKeypad").Reveal();
		host.Wait(1.5f);
		foreach (var digit in "2001") host.Use("TenDigitKeypad/" + digit);
		host.Wait(1.5f);
		var key = Get<Key>("Key");
		// After 3, 2 and 4 steps the key is still hidden; nine more on the second wheel are needed
		// before it is revealed.
		Spin("WordWheel1", 3);
		Spin("WordWheel2", 2);
		Spin("WordWheel3", 4);
		Assert.Equal(WidgetMode.Unrevealed, key.mode);
		Spin("WordWheel2", 9);
		Assert.Equal(WidgetMode.Revealed, key.mode);
		var holder = Get<WordWheelWidget>("WordWheel1");
		Assert.Equal("Key_Panel_Reset", holder.GetRestartState());
		Take<Key>(null, "Key");
		// Used on its wheel the key leaves the hand and returns to KeyRest.
		host.Use("WordWheel1");
		Assert.Equal(UseResult.Used, Result);
		Assert.Null(Game.pointer.AttachedHoldable);
		host.Wait(0.5f);
		Assert.Equal("KeyRest", key.transform.parent.name);
		Get<Widget>("GreenButtons").Reveal();
		Get<Widget>("RGBYPanel").Reveal();
		host.Wait(1.5f);
		foreach (var colour in "YYYY") host.Use("RGBYPanel/" + colour);
		Take<Key>(null, "Key");
		host.Use("GreenButtons/Keyhole");
		Assert.Equal(UseResult.Used, Result);
		// In the keyhole the key turns, its mode HeldUseOnPoint; after the reset key it ends
		// Unrevealed and its wheel's restart state is Bind_Pose.
		Assert.Equal(WidgetMode.HeldUseOnPoint, key.mode);
		host.Wait(1);
		host.Key("reset");
		host.Wait(5);
		Assert.Equal(WidgetMode.Unrevealed, key.mode);
		Assert.Equal("Bind_Pose", holder.GetRestartState());
	}

	[Fact]
	public void TheBlacklightLightsTheRoomAndItsDecalsWhileHeld()
	{
		var decal = Host.Find("BlacklightDecal");
		Take<BlackLight>("BlackLightDrawer", "BlackLight");
		// The decal shows only while the blacklight is held, so cancel hides it again.
		Assert.True(decal.activeSelf);
		host.Key("cancel");
		Assert.False(decal.activeSelf);
	}

	[Fact]
	public void TheCoffeeCupDrinksFiveTimesAndAnEmptyCupPutDownHidesThePlatform()
	{
		var cup = Take<CoffeeCup>("CoffeePlatform", "CoffeeCup");
		Assert.False(Host.Find("SevenBySeven").activeSelf);
		host.Use("CoffeePlatform");
		host.Wait(0.5f);
		Assert.Equal("CupRest", cup.transform.parent.name);
		Take<CoffeeCup>(null, "CoffeeCup");
		var coffee = Host.Find("CoffeeCup/coffee").transform;
		for (int i = 1; i <= 5; i++)
		{
			host.Use("Game");
			host.Wait(0.6f);
			Assert.Equal(5 - i, cup.DrinksLeft);
			// Each drink takes one from DrinksLeft and lowers the coffee by 0.01: after the third,
			// 2 left and y at -0.03.
			Assert.Equal(-0.01f * i, coffee.localPosition.y, 4);
		}
		Assert.False(coffee.gameObject.activeSelf);
		// Put down empty, the cup hides its platform, which goes back to Unrevealed, and
		// SevenBySeven is shown.
		host.Use("CoffeePlatform");
		host.Wait(1.5f);
		Assert.Equal(WidgetMode.Unrevealed, Get<CoffeePlatform>("CoffeePlatform").mode);
		Assert.True(Host.Find("SevenBySeven").activeSelf);
	}

	[Fact]
	public void UseContextGatesTheResetSwitchEndingsAndCombining()
	{
		host.Use("Game");
		Assert.Equal(UseResult.None, Result);
		var hammer = Take<Hammer>("HammerDrawer", "Hammer");
		// A tool from a drawer fails neither on nothing nor on what refuses it, like the reset switch (not with a hammer).
		host.Use("Game");
		Assert.Equal(UseResult.None, Result);
		host.Use("ResetSwitch");
		Assert.Equal(UseResult.None, Result);
		Assert.True(hammer.IsIdle);
		Assert.Equal(Game.Mode.Playing, Mode);
		host.Key("cancel");
		// In Ending and in Restarting mode a use picks nothing up.
		Game.state.Mode = Game.Mode.Ending;
		host.Use("Gasmask");
		Assert.Null(Game.pointer.AttachedHoldable);
		Game.state.Mode = Game.Mode.Restarting;
		host.Use("Gasmask");
		Assert.Null(Game.pointer.AttachedHoldable);
	}
}
