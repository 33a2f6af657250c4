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
	public static partial class Room
	{
		/// <summary>
		/// Host.Start registers this as the builder of scene 1, so the whole room is made here in
		/// one pass when that scene loads.
		/// </summary>
		public static void Build()
		{
			Begin();
			var player = Obj("Player");
			player.transform.position = eye;
			player.AddComponent<MouseControlPC>();
			player.AddComponent<TouchControls>();
			// The camera is Player's only child: Host.Look turns this parent for yaw and the
			// camera for pitch, and finds the camera through Camera.main, which relies on the
			// MainCamera tag.
			var cam = Obj("Main Camera", player.transform, "MainCamera");
			cam.AddComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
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
			// The same Decal shader is handed to SceneLighting in BuildAmbient as the blacklight's
			// shader.
			Obj("BlacklightDecal", roomFx.transform, "BlacklightDecal").AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Decal"));

			var game = Obj("Game");
			game.AddComponent<AudioSource>();
			var gameComponent = game.AddComponent<Game>();
			game.AddComponent<ScreenFader>();
			game.AddComponent<SteamGame>();
			// Static is the toggler's one scene object, so anything parented under statics is what
			// the endings hide.
			Set(game.AddComponent<SceneObjectToggler>(), "sceneObjects", new[] { statics });
			// Each subtitle string becomes one dialog line, in the order given.
			gameComponent.IntroDialogPrefab = Dialog("IntroDialog", "Hello? Is this thing on?", "Whatever you do, do not press the button.");
			gameComponent.CoffeeDialogPrefab = Dialog("CoffeeDialog", "You have seen everything. Have a coffee.");

			BuildLighting();
			var rigid = Obj("Props").AddComponent<RigidbodyInteractions>();
			// Chair must stay a direct child of Props: BuildAmbient finds it by that path to add
			// ConstrainChairRotation.
			Set(rigid, "_rigidbodies", new[] { Obj("Chair", rigid.transform).AddComponent<Rigidbody>(), Obj("Mug", rigid.transform).AddComponent<Rigidbody>() });

			// The root named Screen is also where RoomScreen looks, so the Cityboom, Wargames and
			// credits screens are placed at its position and rotation.
			var screen = Place("Screen");
			var screenController = screen.AddComponent<ScreenController>();
			screenController.startsRevealed = true;
			// One state child per Ending name, None included, ordered by the enum's values.
			Set(screenController, "endingStates", Enum.GetNames(typeof(Ending)).Select(n => Obj("State " + n, screen.transform)).ToArray());
			Set(screenController, "papersStates", new[] { "Shown", "Approved", "Denied" }.Select(n => Obj("Papers " + n, screen.transform)).ToArray());
			var screenArt = Obj("ScreenArt", screen.transform);
			screenArt.AddComponent<Animator>();
			screenArt.AddComponent<SpriteRenderer>();
			Set(Obj("BrokenScreen", screen.transform).AddComponent<BrokenScreen>(), "screenToBreak", screenController);
			gameComponent.screenWidget = screenController;

			// Order matters: BuildAmbient, reached through BuildWidgets, finds Game, Player,
			// Static, Lighting and Props by name among the roots, and First throws if any is not
			// built yet; BuildEndings likewise needs Game.
			BuildWidgets(statics);
			BuildEndings();
			// Runs last so that its blank placeholders reach everything built above, the endings'
			// unset fields included.
			Fill();
		}

		static GameObject Dialog(string name, params string[] subtitles)
		{
			var prefab = Prefab(name);
			var player = prefab.AddComponent<DialogPlayer>();
			var lines = subtitles.Select((s, i) =>
			{
				// Each line gets a 3-second clip named after the dialog plus its index, e.g.
				// IntroDialog0 and IntroDialog1 for the intro's two subtitles.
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
				// The name, theme name plus " Light", is the path BuildAmbient uses to find
				// CampFire/CampFire Light and make it flicker.
				var light = Obj(name + " Light", t.transform);
				light.AddComponent<Light>();
				light.AddComponent<LightingThemeDynamicLight>();
				return t;
			}
			var overhead = Theme("Overhead", new Color(0.3f, 0.3f, 0.3f));
			var red = Theme("RedAlert", new Color(0.4f, 0, 0));
			var campfire = Theme("CampFire", new Color(0.3f, 0.15f, 0));
			var screenTheme = Theme("ScreenLight", new Color(0.05f, 0.1f, 0.05f));
			var dark = Theme("DarkRoom", new Color(0.02f, 0.02f, 0.02f));
			// The manager blends between Overhead and CampFire; RedAlert is reachable only through
			// SceneLighting.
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
			// Keypads pass false here because their keys carry the colliders instead of the panel.
			if (collider) Box(go);
			return w;
		}

		static Collider[] Keys(Component panel, params string[] names)
		{
			// The last argument is the key count capped at four: six names pass 4 for every key,
			// three names pass 3.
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
			// The rest sits 0.15 below its holder; with a null slotType it stays a bare anchor,
			// with no slot and no collider.
			rest.transform.localPosition = new Vector3(0, -0.15f, 0);
			if (slotType != null)
			{
				Set(rest.AddComponent<SlotForHoldable>(), "holdableType", slotType);
				Box(rest, 0.05f);
			}
			// The held item is named after its component type, which is the name commands like use
			// must give.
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
			// The cracks are hidden until the BloodyBaby ending's hits show them.
			var cracks = new[] { "Crack1", "Crack2", "Crack3" }.Select(n => Obj(n, red.transform)).ToArray();
			// Disabled before being handed over, so the button starts uncracked.
			foreach (var crack in cracks) crack.SetActive(false);
			Set(red, "cracks", cracks);
			Widget<ResetSwitch>("ResetSwitch", revealed: true).gameObject.AddComponent<MeshRenderer>();
			var door = Widget<Door>("Door", false);
			Obj("Arm", door.transform).AddComponent<ArmController>().gameObject.AddComponent<Animator>();
			Widget<CountDown>("CountDown", false);
			Widget<NukeSwitch>("NukeSwitch");

			var hamster = Obj("Hamster", statics.transform);
			hamster.AddComponent<Animator>();
			hamster.AddComponent<AudioSource>();
			Set(hamster.AddComponent<Hamster>(), "squeaks", new[] { Clip("squeak") });
			// The door holds the hamster directly, which lives under Static and so is hidden by
			// the endings.
			Set(Widget<HamsterDoor>("HamsterDoor", revealed: true), "hamster", hamster.GetComponent<Hamster>());
			var backup = Widget<BackupMachine>("BackupMachine", false, true);
			var broken = Obj("Broken", backup.transform);
			// The broken look starts hidden while the machine is intact.
			broken.SetActive(false);
			Set(backup, "brokenState", broken);
			var illuminatiHolder = Obj("IlluminatiHolder", statics.transform);
			var illuminati = Widget<IlluminatiButton>("IlluminatiButton");
			// The world position is kept, so the button stays on its ring place while moving under
			// its holder in Static.
			illuminati.transform.SetParent(illuminatiHolder.transform, true);
			Obj("StaticText", statics.transform).AddComponent<Text>().text = "Room";

			var showcase = Obj("PosterShowcase");
			Set(showcase.AddComponent<PosterShowcase>(), "meshRenderer", showcase.AddComponent<MeshRenderer>());
			// BuildAmbient comes after the widgets because it looks up NukeSwitch and CountDown by
			// name.
			BuildPuzzles();
			BuildItems();
			BuildAmbient();
		}
	}
}
