/*
 * Plays the endings that are games of their own, BloodyBaby, Cityboom, PapersPlease, Wargames and
 * Coffee, through scripted uses, holds, key presses and waits on the room host. Each test then
 * checks modes, log lines, scene objects and the restart that follows. Private helpers start each
 * ending and walk the reward restart, and they assert their own entry conditions so a failing step
 * shows where it broke. The tic-tac-toe scorer and move search of WargamesEnding are reached by
 * reflection on a component added to a fresh prefab, and fed boards written as strings.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

/// <summary>The endings that are games of their own: BloodyBaby, Cityboom, PapersPlease, Wargames and Coffee.</summary>
public class GameEndingTests : RoomTest
{
	/// <summary>
	/// An object counts only when it exists and is active in the hierarchy, so a missing object and
	/// an inactive one both give false.
	/// </summary>
	static bool Active(string name) { return EngineLoop.FindInScene(name) is GameObject go && go.activeInHierarchy; }

	/// <summary>A hammer blow, with the time the swing takes.</summary>
	void Hit(string name) { host.Use(name); host.Wait(1); }

	/// <summary>
	/// The material is shared, so its _TransitionLerp shows the streak progress of the whole
	/// ending, from 0 at the start to 1 once all waves are beaten.
	/// </summary>
	static Material Streaks { get { return Host.Find("Bloodstreaks").GetComponent<Renderer>().sharedMaterial; } }

	void StartBloodyBaby()
	{
		SkipIntro();
		// The menu's handler wakes the hammer when it is put away.
		Game.hammerWidget.gameObject.SetActive(false);
		// The hammer is put away first, so it is the menu's handler that must bring it back before
		// the hits that follow can land.
		host.Call("EndingMenu DoEndingBloodyBaby 0");
		host.Wait(2);
		// The first blow starts the ending with the streaks still at 0. Each of the three blows
		// after it shows one more crack, Crack1 to Crack3, and the baby appears only after the
		// third.
		Hit("BigRedButton");
		Assert.Contains("Ending: BloodyBaby", log);
		Assert.Equal(0, Streaks.GetFloat("_TransitionLerp"));
		for (int i = 1; i <= 3; i++)
		{
			Assert.False(Active("BabySpawn/Baby(Clone)"));
			Hit("BigRedButton");
			Assert.True(Active("Crack" + i));
		}
		Assert.True(Active("BabySpawn/Baby(Clone)"));
		// A first blow on the baby, as the blob-shield test then relies on it and times its minute
		// from it.
		Hit("BabySpawn");
	}

	/// <summary>Back to the room as the restart switch leaves it, through the reward of a finished ending.</summary>
	void RestartThroughReward(Ending ending)
	{
		// The switch must lead to EndingReward, not straight to Playing, since only a finished
		// ending earns the reward poster that is held next.
		host.Use("ResetSwitch");
		Assert.Equal(Game.Mode.EndingReward, Mode);
		host.Wait(2);
		host.Hold("Poster " + ending, 1);
		host.Wait(5);
		Assert.Equal(Game.Mode.Playing, Mode);
	}

	[Fact]
	public void BloodyBabyIsBeatenWaveByWaveAndTheRestartTakesItAway()
	{
		StartBloodyBaby();
		// Wave n has n spots, Spot1 to Spotn, and each is hit before the baby, so the three waves
		// take 1 + 2 + 3 = 6 spot blows and three blows on the baby.
		for (int wave = 1; wave <= 3; wave++)
		{
			for (int i = 1; i <= wave; i++) Hit("Wave" + wave + "/Spot" + i);
			Hit("BabySpawn");
		}
		Assert.Equal(WidgetMode.Revealed, Game.hammerWidget.mode);
		Assert.Equal(1, Streaks.GetFloat("_TransitionLerp"));
		host.Wait(7);
		Assert.Contains("Ending finished", log);
		RestartThroughReward(Ending.BloodyBaby);
		// After the reward restart the spawner is gone and Crack3 is hidden again, so the ending
		// leaves nothing of itself in the room.
		Assert.Null(EngineLoop.FindInScene("BabySpawn"));
		Assert.False(Active("Crack3"));
		AssertNoErrors();
	}

	[Fact]
	public void TheBabyIsShieldedByItsBlobsAndAMinuteAfterTheFirstHitTheEndingFails()
	{
		StartBloodyBaby();
		// The blob on the first spot is still there, so the blow on the baby must not bring up
		// wave two.
		Assert.True(Active("Wave1/Spot1/Blob(Clone)"));
		Hit("BabySpawn");
		Assert.Null(EngineLoop.FindInScene("Wave2/Spot1/Blob(Clone)"));
		// The deadline is bracketed: no game over 56 s on, yet one by 59 s, so a minute after the
		// first blow falls between the two checks.
		host.Wait(56);
		Assert.DoesNotContain("Time's up, Game Over!", log);
		host.Wait(3);
		Assert.Contains("Time's up, Game Over!", log);
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.Null(EngineLoop.FindInScene("BabySpawn"));
		// A failed ending restarts on its own to Playing within 4 s, with the hammer dropped and
		// no finished-ending log line.
		Assert.Null(Game.pointer.AttachedHoldable);
		Assert.DoesNotContain("Ending finished", log);
	}

	static RectTransform Plane { get { return (RectTransform)Host.Find("Plane(Clone)").transform; } }
	/// <summary>
	/// Counts the active icons among BombIcon1 to BombIcon4, so a full load reads 4.
	/// </summary>
	static int BombIcons { get { return Enumerable.Range(1, 4).Count(i => Active("BombIcon" + i)); } }

	/// <summary>Starts Cityboom and launches the plane with the first click on the game screen.</summary>
	void LaunchPlane()
	{
		SkipIntro();
		host.Call("EndingMenu DoEnding " + (int)Ending.Cityboom);
		host.Wait(2);
		// The room's own screen is hidden once the ending has taken over, and the first click on
		// the game screen launches the plane.
		Assert.False(Active("Screen"));
		host.Use("CityboomScreen");
		Assert.Equal(4, BombIcons);
	}

	/// <summary>A click on the game screen once the plane is over x (the click lands on the use's second frame).</summary>
	void BombAt(float x)
	{
		while (Plane.anchoredPosition.x < x - 2) host.Frames(1);
		host.Use("CityboomScreen");
	}

	[Fact]
	public void CityboomBombsEveryBuildingAndWinsWithTheRedBaron()
	{
		LaunchPlane();
		// One bomb over each of 40, 80 and 120, and all three must land for the win and the
		// ACH_RED_BARON achievement.
		foreach (var x in new[] { 40, 80, 120 }) BombAt(x);
		host.Wait(1.5f);
		Assert.False(Active("Buildings/Building3"));
		Assert.Contains("Ending finished", log);
		Assert.True(Active("winScreen"));
		Assert.Contains("Achievement unlocked: ACH_RED_BARON", log);
		RestartThroughReward(Ending.Cityboom);
		Assert.True(Active("Screen"));
		Assert.Null(EngineLoop.FindInScene("CityboomScreen"));
		AssertNoErrors();
	}

	[Fact]
	public void CityboomReloadsThreeThenFourAndThePlaneHittingABuildingLoses()
	{
		LaunchPlane();
		// A bomb at x 10 lands where no building stands, so one icon is spent and AllBombsAccurate
		// turns false.
		BombAt(10);
		Assert.Equal(3, BombIcons);
		host.Wait(1.5f);
		Assert.False((Game.activeEnding as CityboomEnding).AllBombsAccurate);
		host.Wait(1.5f);
		// Three seconds on the count is still 3 and only after six does it come back to 4, so the
		// reload waits that long after the drop.
		Assert.Equal(3, BombIcons);
		host.Wait(3);
		Assert.Equal(4, BombIcons);
		Assert.True(Active("Buildings/Building3"));
		// With a building left standing the plane flies into it: the lose screen shows, the plane
		// is removed and the mode stays Ending until the reset switch.
		host.Wait(9);
		Assert.True(Active("loseScreen"));
		Assert.Null(EngineLoop.FindInScene("Plane(Clone)"));
		Assert.Equal(Game.Mode.Ending, Mode);
		host.Use("ResetSwitch");
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.DoesNotContain("Ending finished", log);
	}

	void StartPapersPlease()
	{
		SkipIntro();
		host.Call("EndingMenu DoEndingPapersPlease");
		host.Wait(2);
		Assert.Contains("Ending: PapersPlease", log);
		Assert.True(Active("Papers Shown"));
	}

	[Fact]
	public void PapersPleaseDeniedFinishesAndTheTrophyTiltsWithThePitch()
	{
		StartPapersPlease();
		host.Use("Passport/Deny");
		host.Wait(1);
		Assert.Equal(Game.Mode.EndingFinished, Mode);
		Assert.True(Active("Papers Denied"));
		// The effects root stays hidden for the first second after the denial and is shown by 4.5
		// s.
		Assert.False(Active("PapersPleaseEnding(Clone)/fxRoot"));
		host.Wait(3.5f);
		Assert.True(Active("PapersPleaseEnding(Clone)/fxRoot"));
		host.Key("cancel");
		host.Use("ResetSwitch");
		host.Wait(2);
		// With the camera pitched up by 32 degrees and two frames to follow it, the held poster's
		// target pitch must read -15, to three decimal places.
		Camera.main.transform.localEulerAngles = new Vector3(32, 0, 0);
		host.Frames(2);
		Assert.Equal(-15f, Game.PosterShowcase.targetHeldParams.relPitchYawRoll.x, 3);
		host.Hold("Poster PapersPlease", 1);
		host.Wait(5);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.Null(EngineLoop.FindInScene("PapersPleaseEnding(Clone)"));
		AssertNoErrors();
	}

	[Fact]
	public void PapersPleaseApprovedFailsAndTheRestartClosesThePassport()
	{
		StartPapersPlease();
		host.Use("Passport/Approve");
		host.Wait(1);
		// Approving the passport fails the ending, and the restart then puts the passport back to
		// Unrevealed.
		Assert.Equal(Game.Mode.EndingFailed, Mode);
		Assert.True(Active("Papers Approved"));
		host.Key("cancel");
		host.Use("ResetSwitch");
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.Equal(WidgetMode.Unrevealed, Get<Passport>("Passport").mode);
		Assert.False(Active("Papers Approved"));
	}

	void StartWargames()
	{
		SkipIntro();
		host.Call("EndingMenu DoEnding " + (int)Ending.Wargames);
		host.Wait(3);
		// Thirteen seconds pass from the menu call before the game's intro shows: three until
		// CONNECTED, ten more until the intro.
		Assert.Contains("CONNECTED", Host.Show("ConnectingText"));
		host.Wait(10);
		Assert.True(Active("Intro"));
		Assert.False(Active("Screen"));
	}

	[Fact]
	public void WargamesPlaysFiftyGamesItselfAndEndsWithTheStrangeGame()
	{
		StartWargames();
		// With 0 players the ending plays against itself, and it is already finished as the call
		// returns; the closing message comes within 30 s.
		host.Call("WargamesEnding SelectPlayers 0");
		Assert.Contains("Ending finished", log);
		host.Wait(30);
		Assert.Contains("Wouldn't You Prefer A Nice Game Of Chess?", Host.Show("Win"));
		Assert.Null(EngineLoop.FindInScene("AirRaidSiren(Clone)"));
		RestartThroughReward(Ending.Wargames);
		Assert.True(Active("Screen"));
		Assert.Null(EngineLoop.FindInScene("WargamesScreen"));
		AssertNoErrors();
	}

	void Play(params int[] cells)
	{
		foreach (var cell in cells)
		{
			// Each move is followed by half a second, so the reply and the board update land
			// before the next one.
			host.Call("WargamesEnding PlayerSelectsCell " + cell);
			host.Wait(0.5f);
		}
	}

	[Fact]
	public void WargamesTieOffersAReplayAndALossLaunchesTheNuke()
	{
		StartWargames();
		host.Call("WargamesEnding SelectPlayers 2");
		// Cells are numbered 0 to 8 row by row; this sequence ends in a tie, which offers Replay.
		Play(4, 2, 7, 3, 0);
		Assert.True(Active("Replay"));
		host.Call("WargamesEnding SelectPlayers 2");
		// Selecting players again clears the board, so cell 4 from the last game is empty.
		Assert.Equal(WargamesCell.CellStates.None, Get<WargamesCell>("Cell4").CurrentState);
		Play(4, 0, 5);
		// After 4, 0 and 5 the other side holds cell 7, and the test expects that loss to fail the
		// ending within 5 s and unlock ACH_LOSING_MOVE.
		Assert.Equal(WargamesCell.CellStates.O, Get<WargamesCell>("Cell7").CurrentState);
		host.Wait(5);
		Assert.Equal(Game.Mode.EndingFailed, Mode);
		Assert.Contains("Achievement unlocked: ACH_LOSING_MOVE", log);
		host.Use("ResetSwitch");
		host.Wait(4);
		Assert.Equal(Game.Mode.Playing, Mode);
		Assert.Null(EngineLoop.FindInScene("AirRaidSiren(Clone)"));
	}

	/// <summary>Every ending but Coffee that play can unlock (the parable never finishes).</summary>
	const int allButCoffee = ((1 << (int)Ending.Coffee) - 2) & ~(1 << (int)Ending.StanleyParable);

	/// <summary>
	/// Drinks once from the cup, puts it back and restarts, so the Coffee ending is logged as
	/// finished only at the restart, when the credits go and SevenBySeven is shown.
	/// </summary>
	void DrinkAndRestart()
	{
		host.Wait(1);
		Assert.True(Active("CreditsScreen(Clone)"));
		Assert.Equal(WidgetMode.Revealed, Get<CoffeePlatform>("CoffeePlatform").mode);
		host.Use("CoffeeCup");
		host.Wait(0.5f);
		host.Look("Poster Peace");
		host.Key("space");
		host.Wait(1);
		// One drink, since the cup that holds five is left with four.
		Assert.Equal(4, Get<CoffeeCup>("CoffeeCup").DrinksLeft);
		host.Use("CoffeePlatform");
		host.Wait(1);
		host.Use("ResetSwitch");
		Assert.Equal(Game.Mode.Restarting, Mode);
		host.Wait(4);
		Assert.Contains("Ending finished", log);
		Assert.Null(EngineLoop.FindInScene("CreditsScreen(Clone)"));
		Assert.True(Active("SevenBySeven"));
	}

	[Fact]
	public void WithEveryOtherEndingTheStartPlaysTheCoffeeDialogAndTheRedButtonTheCoffee()
	{
		// The saved bitmask counts as the unlocked endings, and Restart rebuilds the room from it,
		// which must then open with the coffee dialog.
		PlayerPrefs.SetInt("ENDINGS", allButCoffee);
		Restart();
		Assert.True(Active("CoffeeDialog(Clone)"));
		SkipIntro();
		host.Use("BigRedButton");
		host.Wait(2);
		Assert.Contains("Ending: Coffee", log);
	}

	[Fact]
	public void TheLastEndingWonBringsTheCoffeeWhoseRewardBringsTheCoffeeButtonAndOnceAgain()
	{
		PlayerPrefs.SetInt("ENDINGS", allButCoffee & ~(1 << (int)Ending.Broken));
		Restart();
		host.Frames(2);
		// Twenty presses of the button with the Broken bit cleared; the test expects them to
		// finish that ending, as its poster is then held as the reward.
		for (int i = 0; i < 20; i++) host.Use("BigRedButton");
		host.Wait(5);
		host.Use("ResetSwitch");
		host.Wait(2);
		host.Hold("Poster Broken", 1);
		host.Wait(5);
		Assert.True(Active("CoffeeDialog(Clone)"));
		SkipIntro();
		host.Use("BigRedButton");
		host.Wait(6);
		Assert.Contains("Ending: Coffee", log);
		Assert.Contains("Code", Host.Show("CreditsScreen(Clone)"));
		DrinkAndRestart();
		Assert.True(Active("CoffeeButton"));
		host.Use("CoffeeButton");
		host.Wait(1);
		Assert.Equal(Game.Mode.Ending, Mode);
		Assert.True(Active("CreditsScreen(Clone)"));
		// ClearSave on the coffee route is what unlocks ACH_ONCE_AGAIN.
		host.Call("EndingMenu ClearSave");
		Assert.Contains("Achievement unlocked: ACH_ONCE_AGAIN", log);
	}

	[Fact]
	public void DoEndingCoffeeForcesTheCoffeeEnding()
	{
		SkipIntro();
		// The forced coffee ending plays like the earned one, but the test expects no CoffeeButton
		// after the restart.
		host.Call("EndingMenu DoEndingCoffee 0");
		host.Wait(4);
		SkipIntro();
		host.Use("BigRedButton");
		host.Wait(2);
		Assert.Contains("Ending: Coffee", log);
		DrinkAndRestart();
		Assert.False(Active("CoffeeButton"));
	}

	// ---- the rules -----------------------------------------------------------------------------------------

	readonly WargamesEnding wargames = EngineLoop.CreatePrefab("Rules").AddComponent<WargamesEnding>();

	int Score(string board, out bool finished)
	{
		// The out parameter is sent as false and reflection writes the method's value back into
		// args[1], which is read after the call.
		var args = new object[] { Cells(board), false };
		var score = (int)typeof(WargamesEnding).GetMethod("ScoreGame", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(wargames, args);
		finished = (bool)args[1];
		return score;
	}

	/// <summary>
	/// X becomes 1, O becomes -1 and every other character 0, so "XXX.OO..." reads [1, 1, 1, 0, -1,
	/// -1, 0, 0, 0].
	/// </summary>
	static int[] Cells(string board) { return board.Select(c => c == 'X' ? 1 : c == 'O' ? -1 : 0).ToArray(); }

	[Theory]
	[InlineData("XXX.OO...", 1, true)]
	[InlineData("O.XO.XOX.", -1, true)]
	[InlineData("X.O.XO..X", 1, true)]
	[InlineData(".OO.O.O.X", -1, true)]
	[InlineData("XOXXOOOXX", 0, true)]
	[InlineData("XO.......", 0, false)]
	public void ScoreGameGivesTheWinnerOrATieOnAFullBoard(string board, int score, bool finished)
	{
		Assert.Equal(score, Score(board, out var done));
		Assert.Equal(finished, done);
	}

	[Theory]
	[InlineData("XX.OO....", 1, 2, 1)]
	[InlineData("XX..O....", -1, 2, 0)]
	[InlineData("X...O...X", -1, 7, 0)]
	[InlineData("....X....", -1, 8, 0)]
	public void EvalulateGameFindsTheBestMoveAndItsOutcome(string board, int player, int move, int outcome)
	{
		var game = Cells(board);
		var eval = (int)typeof(WargamesEnding).GetMethod("EvalulateGame", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(wargames, new object[] { game, player });
		Assert.Equal(outcome, eval);
		// The chosen cell is kept in the private nextMove field, not returned.
		Assert.Equal(move, (int)typeof(WargamesEnding).GetField("nextMove", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wargames));
		// The search may try moves on the array but must leave the board as it was given.
		Assert.Equal(Cells(board), game);
	}
}
