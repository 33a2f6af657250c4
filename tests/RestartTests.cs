/*
 * Tests of the reset switch and the reset key in four cases: an idle room, a used room, a finished
 * ending with its poster reward, and a held item. BreakTheRoom reaches a finished ending with
 * twenty red button presses.
 */
using Example;
using UnityEngine;
using Xunit;

public class RestartTests : RoomTest
{
	void BreakTheRoom()
	{
		for (int i = 0; i < 20; i++) host.Use("BigRedButton");
		host.Wait(5);
		Assert.Equal(Game.Mode.EndingFinished, Mode);
	}

	[Fact]
	public void InAnIdleRoomTheSwitchOnlyRestartsThePeaceTimer()
	{
		SkipIntro();
		// The idle timer restarts at 50 s, so Peace has not come by 100 s but has come by 111 s.
		host.Wait(50);
		host.Use("ResetSwitch");
		host.Wait(50);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.DoesNotContain("Ending: Peace", log);
		host.Wait(11);
		Assert.Contains("Ending: Peace", log);
	}

	[Fact]
	public void AfterAUseTheSwitchRestartsTheRoom()
	{
		SkipIntro();
		host.Use("BigRedButton");
		host.Wait(2);
		Assert.Equal(WidgetMode.Revealed, Get<NukeSwitch>("NukeSwitch").mode);
		host.Use("ResetSwitch");
		// After a use the switch restarts the room: within 4 s it is back in Playing with the
		// press count at 0 and the nuke switch hidden.
		Assert.Equal(Game.Mode.Restarting, Mode);
		host.Wait(4);
		Assert.Contains("Resetting scene lighting and effects", log);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.Equal(0, Game.state.redButtonCount);
		Assert.Equal(WidgetMode.Unrevealed, Get<NukeSwitch>("NukeSwitch").mode);
		AssertNoErrors();
	}

	[Fact]
	public void AFinishedEndingIsRewardedWithItsPosterAndTheUnlockSurvives()
	{
		SkipIntro();
		BreakTheRoom();
		host.Use("ResetSwitch");
		// After a finished ending the switch shows the reward instead of restarting.
		Assert.Equal(Game.Mode.EndingReward, Mode);
		Assert.Contains(log, l => l.StartsWith("Analytics: EndingReward"));
		host.Wait(2);
		Assert.True(Game.PosterShowcase.gameObject.activeSelf);
		host.Look("BigRedButton");
		// Holding the button and pressing the reset key do not leave the reward; holding the
		// poster does.
		host.Hold("BigRedButton", 1);
		host.Key("reset");
		Assert.Equal(Game.Mode.EndingReward, Mode);
		host.Hold("Poster Broken", 1);
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.True(Host.Find("Poster Broken/Art").activeSelf);
		Restart();
		host.Frames(2);
		Assert.Equal(Game.Mode.Playing, Mode);
		// The poster art stays on in a new run on the same save, while the Peace poster's art
		// stays off.
		Assert.True(Host.Find("Poster Broken/Art").activeSelf);
		Assert.False(Host.Find("Poster Peace/Art").activeSelf);
	}

	[Fact]
	public void QuickResetPutsTheHeldItemBackAndRestarts()
	{
		SkipIntro();
		var gasmask = Get<Gasmask>("Gasmask");
		var home = gasmask.transform.parent;
		host.Use("Gasmask");
		Assert.Same(gasmask, Game.pointer.AttachedHoldable);
		// The reset key drops the held gas mask back under its first parent before the restart.
		host.Key("reset");
		Assert.Null(Game.pointer.AttachedHoldable);
		Assert.Same(home, gasmask.transform.parent);
		Assert.Equal(Game.Mode.Restarting, Mode);
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
	}
}
