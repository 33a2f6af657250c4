using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scene;

namespace Example
{
	/// <summary>The puzzles: keypads and panels, the counter, the clock and its panel, the wings panel, the word wheels.</summary>
	public static partial class Room
	{
		static void BuildPuzzles()
		{
			var counter = Widget<Counter>("Counter", false);
			Set(counter, "greyButtonCollider", Key(counter.gameObject, "GreyButton", 0, 2).GetComponent<Collider>());
			Set(counter, "redButtonCollider", Key(counter.gameObject, "RedButton", 1, 2).GetComponent<Collider>());
			Set(counter, "wheelXforms", new[] { "Ones", "Tens", "Hundreds" }.Select(n => Obj(n, counter.transform).transform).ToArray());
			Set(counter, "speedDefinitions", new[]
			{
				new Counter.CounterSpeedInfo { NumbersPerSecond = 2, AnimatorSpeed = 1, SpeedSettingDuration = 2 },
				new Counter.CounterSpeedInfo { NumbersPerSecond = 5, AnimatorSpeed = 2, SpeedSettingDuration = 2 },
				new Counter.CounterSpeedInfo { NumbersPerSecond = 15, AnimatorSpeed = 4, SpeedSettingDuration = 2 },
			});

			// A hand turns about the world x axis (ClockHand drags it in world y/z), so the clock faces the player along x,
			// high up, its three hands side by side; each hand's dial has marks 1-12 (Clock/hourHandDial/6) to drag it to.
			var clock = Widget<Clock>("Clock", revealed: true);
			clock.transform.position = eye + new Vector3(2, 1.4f, 0);
			clock.transform.rotation = Quaternion.identity;
			var hands = new[] { "hourHand", "minuteHand", "secondHand" };
			foreach (var hand in hands)
			{
				var h = Obj(hand, clock.transform);
				h.transform.localPosition = new Vector3(0, 0, 0.3f - 0.3f * Array.IndexOf(hands, hand));
				Box(h, 0.25f);
				var dial = Obj(hand + "Dial", clock.transform);
				dial.transform.localPosition = h.transform.localPosition;
				for (int n = 1; n <= 12; n++)
					Obj(n.ToString(), dial.transform).transform.localPosition = new Vector3(0, Mathf.Cos(n * 30 * Mathf.Deg2Rad), -Mathf.Sin(n * 30 * Mathf.Deg2Rad)) * 0.1f;
				var handWidget = h.AddComponent<ClockHand>();
				handWidget.startsRevealed = true;
				h.AddComponent<SpinObject>().enabled = false;
				Set(clock, hand, handWidget);
			}
			var clockPanel = Widget<ClockPanel>("ClockPanel", false);
			foreach (var hand in new[] { "hourHand", "minuteHand", "secondHand" }) Set(clockPanel, hand, Obj(hand, clockPanel.transform).transform);
			var punchcard = Widget<Punchcard>("Punchcard", false);
			// The holes, column by column: each shows its numeral when punched.
			Set(punchcard, "holes", Enumerable.Range(0, 18).Select(i =>
			{
				var numeral = new string('I', i % 3 + 1);
				var hole = Obj("Column" + (i / 3 + 1) + " " + numeral, punchcard.transform);
				hole.AddComponent<Text>().text = numeral;
				return hole;
			}).ToArray());
			Set(clockPanel, "punchCard", punchcard);
			Box(Set(Place("ClockPanelScrews").AddComponent<WidgetScrewdriverTarget>(), "targetWidget", clockPanel).gameObject);

			Keypad<RomanNumeralsPanel>("RomanNumerals", "I", "II", "III");
			var rgby = Keypad<RGBYPanel>("RGBYPanel", "R", "G", "Y", "B");
			Box(Set(Place("RGBYPanelScrews").AddComponent<WidgetScrewdriverTarget>(), "targetWidget", rgby).gameObject);
			var ten = Keypad<TenDigitKeypad>("TenDigitKeypad", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9");
			Keypad<BinaryKeypad>("BinaryKeypad", "0", "1");
			var green = Keypad<GreenButtonsPanel>("GreenButtons", "TL", "TR", "BL", "BR");
			var keyhole = Key(green.gameObject, "Keyhole", 5, 4);
			Set(green, "keyhole", keyhole);
			Keypad<FourDigitKeypad>("FourDigitKeypad", "1", "2", "3", "4");
			Keypad<PianoKeypad>("PianoKeypad", "L", "M", "R");
			Keypad<TimeMachineKeypad>("TimeMachineKeypad", "Past", "Future");
			var throwSwitch = Widget<ThrowSwitch>("ThrowSwitch", false);
			Set(throwSwitch, "leftCollider", Key(throwSwitch.gameObject, "Left", 0, 2).GetComponent<Collider>());
			Set(throwSwitch, "rightCollider", Key(throwSwitch.gameObject, "Right", 1, 2).GetComponent<Collider>());
			var seven = Widget<SevenBySevenKeypad>("SevenBySeven", false);
			var cells = Enumerable.Range(0, 49).Select(i => Key(seven.gameObject, "R" + (i / 7) + "C" + (i % 7), i, 7, 0.05f)).ToArray();
			Set(seven, "buttons", cells.Select(c => c.GetComponent<Collider>()).ToArray());
			Set(seven, "lights", cells.Select(c => (Renderer)c.AddComponent<MeshRenderer>()).ToArray());
			var arrows = Widget<HiddenArrows>("HiddenArrows", false);
			var arrowKeys = new[] { "Up", "Down", "Left", "Right" }.Select((n, i) => Key(arrows.gameObject, n, i)).ToArray();
			Set(arrows, "buttons", arrowKeys.Select(k => k.GetComponent<Collider>()).ToArray());
			Set(arrows, "buttonLights", arrowKeys.Select(k => (Renderer)k.AddComponent<MeshRenderer>()).ToArray());
			Widget<FiveByFiveKeypad>("FiveByFive", false);
			Widget<ThreeByFiveKeypad>("ThreeByFive", false);
			Widget<FibonacciPanel>("FibonacciPanel", revealed: true);

			var d4 = Widget<D4Drawer>("D4Drawer", false);
			var diamond = Tool<Diamond>(d4.transform, "DiamondRest", null);

			var wings = Widget<WingsPanel>("WingsPanel", false);
			Set(wings, "buttonCollider", Key(wings.gameObject, "Button", 0, 2).GetComponent<Collider>());
			var wingsSlot = Key(wings.gameObject, "WingsSlot", 1, 2);
			diamond.wingsSlot = Set(wingsSlot.AddComponent<SlotForHoldable>(), "holdableType", "Diamond");

			// Each wheel spins its animated child (a spin and the reveal turn the animator's object), so the key beside it
			// stays in view. The wheels spell the word at these places (their labels are blank art); the first holds the key.
			var keyWheel = Enumerable.Range(1, 3).Select(i =>
			{
				var wheel = Place("WordWheel" + i);
				Obj("Wheel", wheel.transform).AddComponent<Animator>();
				wheel.AddComponent<AudioSource>();
				Box(wheel);
				return wheel.AddComponent<WordWheelWidget>();
			}).ToArray();
			Set(ten, "spinners", keyWheel);
			Set(ten, "word", new[] { 3, 1, 4 });
			Set(keyWheel[0], "isKeyHolder", true);
			Set(keyWheel[0], "key", Tool<Key>(keyWheel[0].transform, "KeyRest", null));

		}
	}
}
