/*
 * Tests of a first run, where the intro plays with the door open and then Playing begins, of a
 * save with an ending that skips the intro, and of the Peace ending after sixty idle seconds.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class StartTests : RoomTest
{
	static string DoorState { get { return Host.Show("Door"); } }

	[Fact]
	public void FirstRunPlaysTheIntroWithTheDoorOpenThenPlays()
	{
		Assert.Equal(Game.Mode.Intro, Mode);
		// None of the button's crack objects are active at the start.
		Assert.All(new[] { 1, 2, 3 }, i => Assert.False(Host.Find("BigRedButton/Crack" + i).activeSelf));
		host.Wait(3);
		Assert.Contains("animation Open", DoorState);
		SkipIntro();
		Assert.Contains("animation Close", DoorState);
		Assert.DoesNotContain(log, l => l.Contains("Failed to find widget") || l.Contains("More than one widget"));
		AssertNoErrors();
	}

	[Fact]
	public void SavedEndingsSkipTheIntro()
	{
		SkipIntro();
		// One ending bit in the save is enough to skip the intro on the next run.
		PlayerPrefs.SetInt("ENDINGS", 1 << (int)Ending.Peace);
		Restart();
		host.Frames(2);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.DoesNotContain("animation Open", DoorState);
	}

	[Fact]
	public void SixtyIdleSecondsGiveThePeaceEnding()
	{
		SkipIntro();
		// Peace has not come at 59 s but has by 61 s. The door opens with it and closes once the
		// ending finishes within 30 more seconds.
		host.Wait(59);
		Assert.Equal(Game.Mode.Playing, Mode);
		host.Wait(2);
		Assert.Contains("Ending: Peace", log);
		Assert.Contains("animation Open", DoorState);
		host.Wait(30);
		Assert.Equal(Game.Mode.EndingFinished, Mode);
		Assert.Contains("Ending finished", log);
		Assert.Contains("animation Close", DoorState);
		AssertNoErrors();
	}
}
