/*
 * Checks the rules the start and restart lean on: when Game.CanRestart allows a restart, how the
 * restart waits for animated widgets and lets instant ones go, and how the Locked mode holds. Each
 * test drives the game directly, through reveals, the RestartScene call and mode changes, and
 * checks the state that follows.
 */
using Example;
using UnityEngine;
using Xunit;

/// <summary>The rules the start and restart rest on: Game.CanRestart, the restart wait, widget modes.</summary>
public class GameRulesTests : RoomTest
{
	[Fact]
	public void CanRestartFollowsModeRevealsAndWidgetsStillRestarting()
	{
		// Before the intro is skipped no restart is allowed.
		Assert.False(Game.CanRestart);
		SkipIntro();
		Assert.True(Game.CanRestart);
		var nuke = Get<NukeSwitch>("NukeSwitch");
		nuke.Reveal();
		// A widget in its 1.5 s reveal blocks the restart, as does any widget left in
		// widgetsStillRestarting until OnWidgetRestartFinished takes it out.
		Assert.False(Game.CanRestart);
		host.Wait(1.5f);
		Assert.True(Game.CanRestart);
		Game.widgetsStillRestarting.Add(nuke);
		Assert.False(Game.CanRestart);
		Game.OnWidgetRestartFinished(nuke);
		Assert.True(Game.CanRestart);
		Game.state.Mode = Game.Mode.Ending;
		Assert.True(Game.CanRestart);
		// Ending mode alone still allows a restart, but a running countdown animation stops it.
		Game.countdownWidget.StartCoroutine(Game.countdownWidget.DoCountDownAnimation());
		host.Wait(1.5f);
		Assert.False(Game.CanRestart);
	}

	[Fact]
	public void AnimatedWidgetsAreWaitedForAndInstantOnesAreNot()
	{
		SkipIntro();
		var nuke = Get<NukeSwitch>("NukeSwitch");
		var keypad = Get<FiveByFiveKeypad>("FiveByFive");
		nuke.Reveal();
		keypad.Reveal();
		host.Wait(1.5f);
		// Without an animator the keypad resets on the spot to Unrevealed and is never waited for,
		// while the nuke stays Revealed on the waiting list for up to 1.5 s.
		Object.Destroy(keypad.animator);
		keypad.animator = null;
		Game.RestartScene();
		Assert.Contains(nuke, Game.widgetsStillRestarting);
		Assert.DoesNotContain(keypad, Game.widgetsStillRestarting);
		Assert.Equal(WidgetMode.Unrevealed, keypad.mode);
		Assert.Equal(WidgetMode.Revealed, nuke.mode);
		host.Wait(1.5f);
		Assert.Empty(Game.widgetsStillRestarting);
		Assert.Equal(WidgetMode.Unrevealed, nuke.mode);
	}

	[Fact]
	public void LockedWidgetsAreNotRevealedAndUnrevealedOnesNeedNoRestart()
	{
		SkipIntro();
		var nuke = Get<NukeSwitch>("NukeSwitch");
		// An unrevealed widget has nothing to undo, so OnRestartScene returns false.
		Assert.False(nuke.OnRestartScene());
		nuke.Reveal();
		host.Wait(1.5f);
		host.Use("NukeSwitch");
		Assert.Equal(WidgetMode.Locked, nuke.mode);
		// Revealing a Locked widget leaves it Locked.
		nuke.Reveal();
		Assert.Equal(WidgetMode.Locked, nuke.mode);
	}
}
