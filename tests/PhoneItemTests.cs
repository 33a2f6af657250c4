/*
 * Tests of the top-drawer phone: dialling, numbers that answer with subtitles, the coupler and
 * modem call, which lengths of number are looked up, and the saved list of dialled numbers. The
 * constructor reveals the drawer after the intro and records every subtitle. Helpers pick up, hang
 * up and dial by using scene objects, and Line reads what the receiver is playing.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>The top-drawer phone: receiver, keys, phone book, coupler and cradle button.</summary>
public class PhoneItemTests : RoomTest
{
	readonly List<string> subtitles = new List<string>();
	readonly TopDrawer drawer;
	readonly Receiver receiver;

	public PhoneItemTests()
	{
		SkipIntro();
		// Keeps subtitle text in order so a test can compare the whole sequence.
		Game.SubtitlesChanged += (text, time) => subtitles.Add(text);
		drawer = Get<TopDrawer>("TopDrawer");
		receiver = Get<Receiver>("Receiver");
		// 1.5 s lets the drawer's reveal finish before the receiver is used.
		drawer.Reveal();
		host.Wait(1.5f);
	}

	void PickUp() { host.Use("Receiver"); host.Wait(0.5f); }

	void HangUp() { host.Use("TopDrawer/Cradle"); host.Wait(0.5f); }

	/// <summary>
	/// Each character names a key object, so "41" uses Key4 and then Key1.
	/// </summary>
	void Dial(string number) { foreach (var digit in number) host.Use("Key" + digit); }

	/// <summary>
	/// Null while the receiver's source is stopped, so tests can assert silence.
	/// </summary>
	AudioClip Line { get { return receiver.audioSource.isPlaying ? receiver.audioSource.clip : null; } }

	/// <summary>
	/// The comma-separated list of numbers the game has saved.
	/// </summary>
	static string Dialled { get { return PlayerPrefs.GetString(TopDrawer.DialedNumbersKey, ""); } }

	[Fact]
	public void TheReceiverDialsANamedNumberThatRingsAnswersAndHangsUp()
	{
		PickUp();
		Assert.Same(drawer.dialToneSound, Line);
		Dial("8675309");
		Assert.Contains("Key pressed: 9 Current dialed number: 8675309", log);
		Assert.Equal("dtmf9", Get<AudioSource>("Receiver/Dtmf").clip.name);
		// The seventh digit completes the number, which rings; 1.2 s later the answer clip plays
		// with its first subtitle.
		Assert.Same(drawer.ringingSound, Line);
		host.Wait(1.2f);
		Assert.Equal("jenny", Line.name);
		Assert.Equal(new[] { "Jenny? Who is this?" }, subtitles);
		Assert.Contains("Achievement unlocked: ACH_CALL_JENNY", log);
		Assert.Equal("8675309", Dialled);
		host.Wait(2);
		// A second subtitle follows within two more seconds, and the call ends with a click four
		// seconds after that.
		Assert.Equal(2, subtitles.Count);
		host.Wait(4);
		Assert.Equal("click", Line.name);
		HangUp();
		Assert.Null(Line);
		Assert.Same(drawer.hangUpSound, Get<AudioSource>("TopDrawer").clip);
		AssertNoErrors();
	}

	[Fact]
	public void OnTheCouplerTheCradleButtonGivesADialToneAndTheModemCallStartsWargames()
	{
		drawer.RevealCoupler();
		host.Wait(1.5f);
		PickUp();
		host.Use("TopDrawer/Coupler");
		host.Wait(0.5f);
		// With the receiver on the coupler the line is silent until the cradle button is used.
		Assert.True(drawer.IsReceiverOnCoupler);
		Assert.Null(Line);
		host.Use("TopDrawer/CradleButton");
		Assert.Same(drawer.dialToneSound, Line);
		PickUp();
		Dial("5551234");
		host.Wait(1.5f);
		Assert.Equal("modem", Line.name);
		host.Use("TopDrawer/Coupler");
		// Putting the receiver back on the coupler during the modem call locks it, and the ending
		// follows within 2.5 s.
		Assert.Equal(WidgetMode.Locked, receiver.mode);
		host.Wait(2.5f);
		Assert.Contains("Ending: Wargames", log);
	}

	[Fact]
	public void NumbersAreLookedUpAtTheirLengthsTenUnknownDigitsAreInvalidAndSilenceIsOffhook()
	{
		PickUp();
		// Two digits match nothing and stay silent. A third digit makes 411, which answers and
		// loops.
		Dial("41");
		host.Wait(1.5f);
		Assert.Null(Line);
		Dial("1");
		host.Wait(1.2f);
		Assert.Equal(new[] { "Please hold." }, subtitles);
		Assert.True(receiver.audioSource.loop);
		HangUp();
		PickUp();
		// Seven digits that match nothing stay silent. At ten digits the number is checked and
		// gets the not-in-service message.
		Dial("1234567");
		host.Wait(1.5f);
		Assert.Null(Line);
		Dial("890");
		host.Wait(1.2f);
		Assert.Equal("The number you have dialed is not in service.", subtitles.Last());
		HangUp();
		PickUp();
		// Leaving the line off the hook with no digits gives the hang-up message within 8.5 s.
		host.Wait(8.5f);
		Assert.Equal("Please hang up and try again.", subtitles.Last());
		// Only 411 was saved; neither unmatched number was.
		Assert.Equal("411", Dialled);
	}

	[Fact]
	public void EachNewNumberIsSavedOnceAndTheTenthUnlocksWardialing()
	{
		// Eight numbers are saved already, so the next new number is the ninth.
		PlayerPrefs.SetString(TopDrawer.DialedNumbersKey, "1,2,3,4,5,6,7,8");
		PickUp();
		Dial("6529770");
		host.Wait(1.2f);
		Assert.Contains("Achievement unlocked: ACH_SAUSAGE_KING", log);
		Assert.Equal("1,2,3,4,5,6,7,8,6529770", Dialled);
		HangUp();
		PickUp();
		// Dialling the same number again adds nothing and brings no achievement.
		Dial("6529770");
		host.Wait(1.2f);
		Assert.Equal("1,2,3,4,5,6,7,8,6529770", Dialled);
		Assert.DoesNotContain("Achievement unlocked: ACH_WARDIALING", log);
		HangUp();
		PickUp();
		// A different new number is the tenth entry and unlocks the achievement.
		Dial("211");
		host.Wait(1.2f);
		Assert.Contains("Achievement unlocked: ACH_WARDIALING", log);
		Assert.EndsWith(",211", Dialled);
	}
}
