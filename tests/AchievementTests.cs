/*
 * Drives the running room through the host (using switches and buttons, calling menu commands,
 * stepping frames and seconds) and checks which Steam achievements become set, reading them back
 * from SteamUserStats rather than the game's own flags. Most tests put a counter just below its
 * threshold, either in PlayerPrefs followed by a restart or in a private field, then check that
 * the achievement stays locked one action early and becomes set on the action that reaches the
 * threshold. The last test checks the analytics event sent when an ending is rewarded, and that an
 * event with an unpaired key is not sent.
 */
using System.Linq;
using Example;
using Steamworks;
using UnityEngine;
using Xunit;
using static SteamGame.Achievement;
using AnalyticsService = UnityEngine.Analytics.Analytics;

public class AchievementTests : PlayingRoomTest
{
	/// <summary>
	/// Looks the achievement up by its enum name, so a flag that only SteamGame's local array holds
	/// reads as locked here.
	/// </summary>
	static bool Unlocked(SteamGame.Achievement a) { bool b; SteamUserStats.GetAchievement(a.ToString(), out b); return b; }
	static EndingInfo Info(Ending e) { return Object.FindObjectOfType<Endings>().Get(e); }

	/// <summary>
	/// The pref is written before Restart so the restarted room can read it; the test then runs two
	/// frames before it acts.
	/// </summary>
	void Start(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		Restart();
		host.Frames(2);
	}

	[Fact]
	public void UnlockReachesSteamOnceAndIsSkippedWhenSteamHasIt()
	{
		Game.UnlockAchievement(ACH_RED_BARON);
		host.Frames(1);
		Assert.True(Game.GetComponent<SteamGame>().Achievements[(int)ACH_RED_BARON]);
		// A second unlock of RED_BARON must not log again, and LOSING_MOVE, already flagged in the
		// local array, must not reach Steam at all.
		Game.UnlockAchievement(ACH_RED_BARON);
		Game.GetComponent<SteamGame>().Achievements[(int)ACH_LOSING_MOVE] = true;
		Game.UnlockAchievement(ACH_LOSING_MOVE);
		Assert.False(Unlocked(ACH_LOSING_MOVE));
		Assert.Single(log, "Achievement unlocked: ACH_RED_BARON");
	}

	[Fact]
	public void GroundhogDayAtTheHundredthRestartAndButtonManiacAtTheThousandthPress()
	{
		// 999 stored presses make the next big red button press the thousandth; 98 restarts plus
		// two uses of the switch make the second use the hundredth, while the first only reaches
		// 99.
		PlayerPrefs.SetInt("TotalButtonPresses", 999);
		Start("RESTARTS", 98);
		host.Use("ResetSwitch");
		host.Wait(1.1f);
		Assert.False(Unlocked(ACH_GROUNDHOG_DAY));
		host.Use("ResetSwitch");
		Assert.True(Unlocked(ACH_GROUNDHOG_DAY));
		Assert.False(Unlocked(ACH_BUTTON_MANIAC));
		host.Use("BigRedButton");
		Assert.True(Unlocked(ACH_BUTTON_MANIAC));
	}

	[Fact]
	public void FastestInTheWestAtThe276thGreyPressWithinAMinuteThenDontBeDistracted()
	{
		var counter = Get<Counter>("Counter");
		counter.Reveal();
		host.Wait(1.1f);
		host.Use("Counter/GreyButton");
		// After one real press the private count is set to 274, so the next press makes 275, which
		// is still locked, and the one after it makes 276, all well within a minute.
		typeof(Counter).GetField("numOfButtonPresses", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(counter, 274);
		host.Use("Counter/GreyButton");
		Assert.False(Unlocked(ACH_FASTEST_IN_THE_WEST));
		host.Use("Counter/GreyButton");
		Assert.True(Unlocked(ACH_FASTEST_IN_THE_WEST) && !Unlocked(ACH_DONT_BE_DISTRACTED));
		host.Use("Counter/GreyButton");
		Assert.True(Unlocked(ACH_DONT_BE_DISTRACTED));
	}

	[Fact]
	public void PerfectionistAndDecorateTheRoomOnTheCoffeeRestart()
	{
		Start("PerfectionistButtonPresses", 470);
		host.Call("EndingMenu DoEndingCoffee 0");
		host.Wait(4);
		Assert.True(Unlocked(ACH_PERFECTIONIST) && Unlocked(ACH_DECORATE_THE_ROOM));
	}

	[Fact]
	public void OnFireOnlyAfterAPaperBallWeAreWatchingAfterIlluminatiOnceAgainOnlyWithEveryEnding()
	{
		// A LitterBug ending started without a paper ball must not give ON_FIRE.
		Game.SetModeEnding(Ending.LitterBug);
		Assert.False(Unlocked(ACH_ON_FIRE));
		Game.state.Mode = Game.Mode.EndingFinished;
		Game.activeEndingInfo = Info(Ending.Illuminati);
		host.Use("ResetSwitch");
		Assert.True(Unlocked(ACH_WE_ARE_WATCHING));
		// Clearing the save gives no ONCE_AGAIN while not every ending is unlocked.
		host.Call("EndingMenu ClearSave");
		Assert.False(Unlocked(ACH_ONCE_AGAIN));
	}

	[Fact]
	public void PeaceStartsTheErgophobiaTimerThatARestartCancels()
	{
		host.Call("EndingMenu DoEnding " + (int)Ending.Peace);
		host.Wait(8);
		Assert.True(Game.IsInvoking("OnErgophobiaTimerElapsed"));
		host.Use("ResetSwitch");
		Assert.False(Game.IsInvoking("OnErgophobiaTimerElapsed"));
		Game.StartErgophobiaTimer();
		// A time scale of 60 makes scaled time run sixty times faster than the frames, so the
		// timer can elapse within a short wait.
		Time.timeScale = 60;
		Time.fixedDeltaTime = 1;
		host.Wait(3.1f);
		Assert.True(Unlocked(ACH_ERGOPHOBIA));
	}

	[Fact]
	public void EndingRewardLogsItsPairsAndAnOddCountIsRefused()
	{
		Game.state.Mode = Game.Mode.EndingFinished;
		Game.activeEndingInfo = Info(Ending.Illuminati);
		host.Use("ResetSwitch");
		var e = AnalyticsService.Events.Single();
		Assert.Equal("EndingReward", e.Key);
		Assert.Equal("Illuminati", e.Value["Ending"]);
		Assert.Equal("2", e.Value["TotalEndings"]);
		// CurrState is the unlock bitmask: the bits of Peace and Illuminati, the two endings
		// counted in TotalEndings.
		Assert.Equal((1 << (int)Ending.Peace | 1 << (int)Ending.Illuminati).ToString(), e.Value["CurrState"]);
		// A single argument leaves a key without a value, so nothing is added and the error below
		// is logged.
		Analytics.LogEvent(AnalyticsEvents.EndingReward, "Ending");
		Assert.Single(AnalyticsService.Events);
		Assert.Contains("Error: Analytics: tried to log event EndingReward with uneven event Data", log);
	}
}
