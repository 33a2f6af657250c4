// The room, built in code the way the engine would load the scene (no scene file exists): the player's camera,
// the Game and its services, the lighting, the endings with their prefabs and posters, and one object for every
// widget and holdable the scripts look up. Art and sound are blank placeholders (Scene.Fill).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scene;

namespace Example
{
	public static class Room
	{
		public static void Build()
		{
			Begin();
			var player = Obj("Player");
			player.transform.position = eye;
			player.AddComponent<MouseControlPC>();
			player.AddComponent<TouchControls>();
			var cam = Obj("Main Camera", player.transform, "MainCamera");
			cam.AddComponent<Camera>();
			cam.AddComponent<ColorCorrection>();
			var crosshair = Obj("Crosshair", cam.transform);
			crosshair.AddComponent<MeshRenderer>();
			crosshair.AddComponent<Crosshair3D>();

			Obj("InputManager").AddComponent<InputManager>();
			Obj("GazeInputModule").AddComponent<GazeInputModule>();
			Obj("FPSCounter").AddComponent<UnityStandardAssets.Utility.FPSCounter>();
			Obj("EndingMenu").AddComponent<EndingMenu>();
			Obj("Music").AddComponent<Music>();
			var statics = Obj("Static");
			var roomFx = Obj("RoomFX", null, "RoomFX");
			Obj("BlacklightDecal", roomFx.transform, "BlacklightDecal").AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Decal"));

			var game = Obj("Game");
			game.AddComponent<AudioSource>();
			var gameComponent = game.AddComponent<Game>();
			game.AddComponent<ScreenFader>();
			game.AddComponent<SteamGame>();
			Set(game.AddComponent<SceneObjectToggler>(), "sceneObjects", new[] { statics });
			gameComponent.IntroDialogPrefab = Dialog("IntroDialog", "Hello? Is this thing on?", "Whatever you do, do not press the button.");
			gameComponent.CoffeeDialogPrefab = Dialog("CoffeeDialog", "You have seen everything. Have a coffee.");

			BuildLighting();
			var rigid = Obj("Props").AddComponent<RigidbodyInteractions>();
			Set(rigid, "_rigidbodies", new[] { Obj("Chair", rigid.transform).AddComponent<Rigidbody>(), Obj("Mug", rigid.transform).AddComponent<Rigidbody>() });

			var screen = Place("Screen");
			var screenController = screen.AddComponent<ScreenController>();
			screenController.startsRevealed = true;
			Set(screenController, "endingStates", Enum.GetNames(typeof(Ending)).Select(n => Obj("State " + n, screen.transform)).ToArray());
			Set(screenController, "papersStates", new[] { "Shown", "Approved", "Denied" }.Select(n => Obj("Papers " + n, screen.transform)).ToArray());
			var screenArt = Obj("ScreenArt", screen.transform);
			screenArt.AddComponent<Animator>();
			screenArt.AddComponent<SpriteRenderer>();
			Set(Obj("BrokenScreen", screen.transform).AddComponent<BrokenScreen>(), "screenToBreak", screenController);
			gameComponent.screenWidget = screenController;

			BuildWidgets(statics);
			BuildEndings();
			Fill();
		}

		static GameObject Dialog(string name, params string[] subtitles)
		{
			var prefab = Prefab(name);
			var player = prefab.AddComponent<DialogPlayer>();
			var lines = subtitles.Select((s, i) =>
			{
				var line = new DialogPlayer.Line { clip = Clip(name + i, 3f), subtitle = s, delay = 0.5f };
				return line;
			}).ToArray();
			Set(player, "lines", lines);
			return prefab;
		}

		static void BuildLighting()
		{
			var lighting = Obj("Lighting");
			var manager = lighting.AddComponent<LightmapInterpolationManager>();
			LightingTheme Theme(string name, Color ambient)
			{
				var t = Obj(name, lighting.transform).AddComponent<LightingTheme>();
				t.AmbientColor = ambient;
				var light = Obj(name + " Light", t.transform);
				light.AddComponent<Light>();
				Set(light.AddComponent<LightingThemeDynamicLight>(), "_serializedIntensity", 1f);
				return t;
			}
			var overhead = Theme("Overhead", new Color(0.3f, 0.3f, 0.3f));
			var red = Theme("RedAlert", new Color(0.4f, 0, 0));
			var campfire = Theme("CampFire", new Color(0.3f, 0.15f, 0));
			var screenTheme = Theme("ScreenLight", new Color(0.05f, 0.1f, 0.05f));
			var dark = Theme("DarkRoom", new Color(0.02f, 0.02f, 0.02f));
			Set(manager, "_themeA", overhead);
			Set(manager, "_themeB", campfire);
			manager.ScreenLightingTheme = screenTheme;
			manager.DarkRoomLightingTheme = dark;
			manager.ScreenLightIntensity = 1;
			var sceneLighting = lighting.AddComponent<SceneLighting>();
			Set(sceneLighting, "OverheadLighting", overhead);
			Set(sceneLighting, "RedAlert", red);
			Set(sceneLighting, "CampFire", campfire);
		}

		/// <summary>A widget with an animator and an audio source at the next place on the ring, with keys as children.</summary>
		static T Widget<T>(string name, bool collider = true, bool revealed = false) where T : Widget
		{
			var go = Place(name);
			var w = go.AddComponent<T>();
			w.startsRevealed = revealed;
			go.AddComponent<Animator>();
			go.AddComponent<AudioSource>();
			if (collider) Box(go);
			return w;
		}

		static Collider[] Keys(Component panel, params string[] names)
		{
			return names.Select((n, i) => Key(panel.gameObject, n, i, Math.Min(names.Length, 4)).GetComponent<Collider>()).ToArray();
		}

		static T Keypad<T>(string name, params string[] keys) where T : Widget
		{
			var w = Widget<T>(name, false);
			Set(w, "keys", Keys(w, keys));
			return w;
		}

		/// <summary>A tool resting in a slot (tagged as the code expects) under its holder.</summary>
		static T Tool<T>(Transform holder, string restName, string slotType, string tag = null) where T : Holdable
		{
			var rest = Obj(restName, holder, tag);
			rest.transform.localPosition = new Vector3(0, -0.15f, 0);
			if (slotType != null)
			{
				Set(rest.AddComponent<SlotForHoldable>(), "holdableType", slotType);
				Box(rest, 0.05f);
			}
			var item = Obj(typeof(T).Name, rest.transform);
			Box(item, 0.08f);
			item.AddComponent<AudioSource>();
			item.AddComponent<Animator>();
			return item.AddComponent<T>();
		}

		static void BuildWidgets(GameObject statics)
		{
			var red = Widget<BigRedButton>("BigRedButton", revealed: true);
			red.tag = "Animated Button";
			Set(red, "cracks", new[] { "Crack1", "Crack2", "Crack3" }.Select(n => Obj(n, red.transform)).ToArray());
			Widget<ResetSwitch>("ResetSwitch", revealed: true).gameObject.AddComponent<MeshRenderer>();
			var door = Widget<Door>("Door", false);
			Obj("Arm", door.transform).AddComponent<ArmController>().gameObject.AddComponent<Animator>();
			Widget<CountDown>("CountDown", false);
			Widget<NukeSwitch>("NukeSwitch");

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

			var clock = Widget<Clock>("Clock", revealed: true);
			foreach (var hand in new[] { "hourHand", "minuteHand", "secondHand" })
			{
				var h = Key(clock.gameObject, hand, Array.IndexOf(new[] { "hourHand", "minuteHand", "secondHand" }, hand), 3);
				var handWidget = h.AddComponent<ClockHand>();
				handWidget.startsRevealed = true;
				h.AddComponent<SpinObject>().enabled = false;
				Set(clock, hand, handWidget);
			}
			var clockPanel = Widget<ClockPanel>("ClockPanel", false);
			foreach (var hand in new[] { "hourHand", "minuteHand", "secondHand" }) Set(clockPanel, hand, Obj(hand, clockPanel.transform).transform);
			var punchcard = Widget<Punchcard>("Punchcard", false);
			Set(clockPanel, "punchCard", punchcard);
			Set(Place("ClockPanelScrews").AddComponent<WidgetScrewdriverTarget>(), "targetWidget", clockPanel).gameObject.AddComponent<BoxCollider>();

			var passport = Widget<Passport>("Widget - Passport", false, true);
			Set(passport, "approveCollider", Key(passport.gameObject, "Approve", 0, 2).GetComponent<Collider>());
			Set(passport, "denyCollider", Key(passport.gameObject, "Deny", 1, 2).GetComponent<Collider>());
			Set(passport, "passportRoot", Obj("PassportRoot", passport.transform).transform);
			var stamp = Tool<Stamp>(passport.transform, "StampRest", null);
			stamp.startsRevealed = true;

			Keypad<RomanNumeralsPanel>("RomanNumerals", "I", "II", "III");
			Keypad<RGBYPanel>("RGBYPanel", "R", "G", "Y", "B");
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

			var hammerDrawer = Widget<HammerDrawer>("HammerDrawer", false);
			Tool<Hammer>(hammerDrawer.transform, "HammerRest", "Hammer", "Drawer");
			var screwDrawer = Widget<ScrewdriverDrawer>("ScrewdriverDrawer", false);
			Tool<Screwdriver>(screwDrawer.transform, "ScrewdriverRest", "Screwdriver", "Drawer");
			var lightDrawer = Widget<BlackLightDrawer>("BlackLightDrawer", false);
			Tool<BlackLight>(lightDrawer.transform, "BlackLightRest", "BlackLight", "Drawer");
			var d4 = Widget<D4Drawer>("D4Drawer", false);
			var diamond = Tool<Diamond>(d4.transform, "DiamondRest", null);

			var wings = Widget<WingsPanel>("WingsPanel", false);
			Set(wings, "buttonCollider", Key(wings.gameObject, "Button", 0, 2).GetComponent<Collider>());
			var wingsSlot = Key(wings.gameObject, "WingsSlot", 1, 2);
			diamond.wingsSlot = Set(wingsSlot.AddComponent<SlotForHoldable>(), "holdableType", "Diamond");

			Set(ten, "spinners", Enumerable.Range(1, 3).Select(i => Widget<WordWheelWidget>("WordWheel" + i)).ToArray());
			var keyWheel = Get(ten, "spinners") as WordWheelWidget[];
			Set(keyWheel[0], "isKeyHolder", true);
			Set(keyWheel[0], "key", Tool<Key>(keyWheel[0].transform, "KeyRest", null));

			var topDrawer = Widget<TopDrawer>("TopDrawer", revealed: true);
			topDrawer.hammerPryPos = Obj("HammerPryPos", topDrawer.transform).transform;
			var hidden = Obj("HiddenDrawer", topDrawer.transform);
			Set(topDrawer, "hiddenDrawer", hidden);
			topDrawer.phoneKeys = "1234567890".Select((c, i) => Key(topDrawer.gameObject, "Key" + c, i, 3, 0.06f)).ToArray();
			var coupler = Key(topDrawer.gameObject, "Coupler", 13, 3, 0.06f);
			topDrawer.couplerSlot = Set(coupler.AddComponent<SlotForHoldable>(), "holdableType", "Receiver");
			var receiver = Tool<Receiver>(hidden.transform, "Cradle", "Receiver");
			Obj("Dtmf", receiver.transform).AddComponent<DtmfPlayer>();
			Obj("MorseCodeBook", hidden.transform).AddComponent<MorseCodeBook>();
			Obj("FloppyDisk", hidden.transform).AddComponent<FloppyDisk>();
			topDrawer.phoneNumbers = new[]
			{
				new TopDrawer.PhoneNumberInfo { number = "8675309", subtitle = "Jenny? Who is this?", responeClip = Clip("jenny", 2) },
				new TopDrawer.PhoneNumberInfo { number = "6529770", subtitle = "This is the sausage king.", responeClip = Clip("sausage", 2) },
				new TopDrawer.PhoneNumberInfo { number = "5551234", isWargameEnding = true, responeClip = Clip("modem", 2) },
			};
			Key(topDrawer.gameObject, "HammerTarget", 14, 3, 0.06f).AddComponent<TopDrawerHammerTarget>();
			Set(Key(topDrawer.gameObject, "CradleButton", 12, 3, 0.06f).AddComponent<TopDrawerPhoneCradleButton>(), "drawer", topDrawer);

			var coffeePlatform = Widget<CoffeePlatform>("CoffeePlatform", false);
			Tool<CoffeeCup>(coffeePlatform.transform, "CupRest", "CoffeeCup");
			Widget<CoffeeButton>("CoffeeButton");
			var trash = Place("TrashCan");
			Box(trash);
			Set(trash.AddComponent<TrashCan>(), "thrownAwayLocations", new[] { "In1", "In2", "In3" }.Select(n => Obj(n, trash.transform).transform).ToArray());
			for (int i = 0; i < 3; i++)
			{
				var spot = Place("PaperballSpot" + (i + 1));
				var ball = Obj("Paperball" + (i + 1), spot.transform);
				Box(ball, 0.08f);
				ball.AddComponent<AudioSource>();
				ball.AddComponent<Paperball>();
			}
			var gasmaskSpot = Place("GasmaskSpot");
			Box(Obj("Gasmask", gasmaskSpot.transform), 0.08f).gameObject.AddComponent<Gasmask>();

			var hamster = Obj("Hamster", statics.transform);
			hamster.AddComponent<Animator>();
			hamster.AddComponent<AudioSource>();
			Set(hamster.AddComponent<Hamster>(), "squeaks", new[] { Clip("squeak") });
			Set(Widget<HamsterDoor>("HamsterDoor", revealed: true), "hamster", hamster.GetComponent<Hamster>());
			var backup = Widget<BackupMachine>("BackupMachine", false, true);
			Set(backup, "brokenState", Obj("Broken", backup.transform));
			var illuminatiHolder = Obj("IlluminatiHolder", statics.transform);
			var illuminati = Widget<IlluminatiButton>("IlluminatiButton");
			illuminati.transform.SetParent(illuminatiHolder.transform, true);
			Obj("StaticText", statics.transform).AddComponent<Text>().text = "Room";

			var showcase = Obj("PosterShowcase");
			Set(showcase.AddComponent<PosterShowcase>(), "meshRenderer", showcase.AddComponent<MeshRenderer>());
		}

		/// <summary>One EndingInfo per Ending: a prefab holding that ending's class, and its poster on the wall.</summary>
		static void BuildEndings()
		{
			var endings = Obj("Endings").AddComponent<Endings>();
			var wall = Obj("Wall");
			foreach (Ending e in Enum.GetValues(typeof(Ending)))
			{
				if (e == Ending.None) continue;
				var info = new EndingInfo { ending = e, music = Clip("music " + e, 30) };
				var type = typeof(Game).Assembly.GetType(EndingClass(e));
				var prefab = Prefab(e + "Ending");
				info.prefab = (BaseEnding)prefab.AddComponent(type);
				if (e == Ending.Peace) ((PeaceEnding)info.prefab).fxPrefab = Dialog("PeaceDialog", "Nothing happened. That is the best ending.");
				if (e == Ending.LitterBug) Set(info.prefab, "dialogPrefab", Dialog("LitterbugDialog", "Thank you for tidying up."));
				if (e != Ending.Coffee)
				{
					var poster = Place("Poster " + e, wall.transform);
					poster.tag = "PosterSlot";
					Box(poster, 0.2f);
					var art = Obj("Art", poster.transform);
					art.AddComponent<MeshRenderer>();
					info.poster = poster.AddComponent<EndingPoster>();
					Set(info.poster, "art", art);
				}
				endings.endingInfos.Add(info);
			}
		}

		static string EndingClass(Ending e)
		{
			switch (e)
			{
				case Ending.Cthulhu: return "CthuluEnding";
				case Ending.LitterBug: return "LitterbugEnding";
				case Ending.OfficeSpace: return "OfficeSpace";
				default: return e + "Ending";
			}
		}
	}
}
