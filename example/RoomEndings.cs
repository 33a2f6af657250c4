using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scene;

namespace Example
{
	/// <summary>The endings: one EndingInfo per Ending with a prefab holding its class, and the posters on the wall.</summary>
	public static partial class Room
	{
		/// <summary>One EndingInfo per Ending: a prefab holding that ending's class, and its poster on the wall.</summary>
		static void BuildEndings()
		{
			var endings = Obj("Endings").AddComponent<Endings>();
			// The posters' wall: it shakes in the Poltergeist ending, and the HappyDemon ending's demons replace its wallpaper.
			var wall = Obj("Wall", null, "PoltergeistSurface");
			var wallpaper = Obj("Wallpaper", wall.transform).AddComponent<MeshRenderer>();
			Set(roots.First(r => r.name == "Game").GetComponent<SceneObjectToggler>(), "happyDemonRenderers", new Renderer[] { wallpaper });
			foreach (Ending e in Enum.GetValues(typeof(Ending)))
			{
				if (e == Ending.None) continue;
				var info = new EndingInfo { ending = e, music = Clip("music " + e, 30) };
				var type = typeof(Game).Assembly.GetType(EndingClass(e));
				var prefab = Prefab(e + "Ending");
				info.prefab = (BaseEnding)prefab.AddComponent(type);
				WireEnding(e, info.prefab);
				WireGameEnding(e, info.prefab);
				// Coffee has no poster, nor has the parable, which never finishes and so is never rewarded.
				if (e != Ending.Coffee && e != Ending.StanleyParable)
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

		/// <summary>Scene data of the endings that play out in the room (countdown endings, Nuke, Illuminati, Poltergeist,
		/// StanleyParable, OfficeSpace, Peace, LitterBug): what their prefabs hold. Fields left unset here (fx roots, audio
		/// sources, LUTs, skybox and water materials, clips) get Scene.Fill's blank placeholders.</summary>
		static void WireEnding(Ending e, BaseEnding prefab)
		{
			var root = prefab.transform;
			switch (e)
			{
				case Ending.Peace:
					((PeaceEnding)prefab).fxPrefab = Dialog("PeaceDialog", "Nothing happened. That is the best ending.");
					break;
				case Ending.LitterBug:
					Set(prefab, "dialogPrefab", Dialog("LitterbugDialog", "Thank you for tidying up."));
					break;
				case Ending.Asteroid:
					Set(prefab, "asteroidHitEffectPrefab", Effect("AsteroidHit"));
					break;
				case Ending.Bender:
					// The monitor that slides down: the ending's first child, hidden until then.
					Obj("Monitor", root).SetActive(false);
					Set(prefab, "bigBoomPrefab", Effect("BigBoom"));
					break;
				case Ending.DeathStar:
					Set(prefab, "debrisPrefab", Effect("Debris"));
					break;
				case Ending.Earthquake:
				case Ending.Rocket:
					Set(prefab, "rubblePrefab", Effect(e + "Rubble"));
					break;
				case Ending.Future:
					var future = Effect("FutureFX");
					future.AddComponent<FutureFX>();
					future.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Standard"));
					((FutureEnding)prefab).fxPrefab = future;
					break;
				case Ending.HappyDemon:
					var demons = Obj("Demons", root);
					for (int i = 0; i < 4; i++) Obj("Demon" + i, demons.transform).AddComponent<Animator>().gameObject.AddComponent<SpriteRenderer>();
					Set(prefab, "fxRoot", demons);
					break;
				case Ending.Ocean:
				case Ending.Sandworm:
					var fxRoot = Obj("FX", root);
					var water = Obj("Water", fxRoot.transform);
					water.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Water"));
					// The rising water is clipped to the room's volume.
					var mask = water.AddComponent<ClipVolumeMask>();
					mask.min = new Vector3(-3, 0, -3);
					mask.max = new Vector3(3, 3, 3);
					Set(prefab, "fxRoot", fxRoot);
					Set(prefab, "waterPlane", water.transform);
					break;
				case Ending.SpaceInvader:
					// The invader: the ending's first child, hidden until the screen shows it.
					var invader = Obj("Invader", root);
					invader.AddComponent<Animator>();
					invader.AddComponent<SpriteRenderer>();
					invader.SetActive(false);
					break;
				case Ending.ToxicCloud:
					Set(prefab, "DiffuseOverrideColor", new Color(0.27f, 0.38f, 0.15f));
					Set(prefab, "DiffuseOverrideTargetAmount", 0.6f);
					Set(prefab, "randomCoughPrefab", Sound("Cough", Clip("cough", 1.5f), false));
					break;
				case Ending.Nuke:
					var nuke = (NukeEnding)prefab;
					nuke.airRaidSirenPrefab = Sound("AirRaidSiren", Clip("siren", 8), true);
					nuke.fxPrefab = Effect("NukeBlast");
					break;
				case Ending.Illuminati:
					// The eye in the sky and its stripes stay lit when the room goes dark, under the ending's own light.
					var eyeOnTop = Obj("Eye", root).AddComponent<MeshRenderer>();
					var stripes = Obj("SkyStripes", root);
					Set(prefab, "skyStripes", stripes);
					Set(prefab, "renderables", new Renderer[] { eyeOnTop, stripes.AddComponent<MeshRenderer>() });
					var light = Obj("EyeLight", root).AddComponent<Light>();
					light.enabled = false;
					Set(prefab, "light", light);
					Obj("Chant", root).AddComponent<AudioSource>().clip = Clip("chant", 6);
					break;
				case Ending.Poltergeist:
					var poltergeist = (PoltergeistEnding)prefab;
					poltergeist.fxPrefab = Effect("PoltergeistFX");
					// The ghost floats above the desk, in plain view of the player, nearer than anything behind it.
					var ghost = Prefab("NecroGhost");
					ghost.transform.position = eye + new Vector3(0, 1f, 1.5f);
					Box(ghost, 0.5f);
					ghost.AddComponent<SpriteRenderer>();
					Set(ghost.AddComponent<NecroGhost>(), "eyes", Obj("Eyes", ghost.transform));
					poltergeist.ghostPrefab = ghost;
					break;
				case Ending.StanleyParable:
					Set(prefab, "idleClips", new[] { Vo("stanley idle 0", 3, 4, "Stanley waited in the room."), Vo("stanley idle 1", 3, 6, "He waited some more.") });
					Set(prefab, "waveCompletedClips", new[] { Vo("stanley wave 0", 2, 0, "Stanley pressed the button, as he was told."), Vo("stanley wave 1", 2, 1, "And then he pressed the others.") });
					// Two waves: one button, then two.
					var panel = Obj("StanleyPanel", root).AddComponent<StanleyPanelController>();
					var buttons = Enumerable.Range(1, 3).Select(i =>
					{
						var b = Place("StanleyButton" + i, panel.transform);
						Box(b);
						b.AddComponent<Animator>();
						b.AddComponent<AudioSource>();
						return b.AddComponent<StanleyButton>();
					}).ToArray();
					Set(panel, "waves", new[] { new StanleyPanelController.Wave { buttons = buttons.Take(1).ToArray() }, new StanleyPanelController.Wave { buttons = buttons.Skip(1).ToArray() } });
					break;
				case Ending.OfficeSpace:
					// Its own screen (the monitor is put away), and the printer with its button beside it.
					var officeScreen = Place("OfficeScreen", root);
					officeScreen.AddComponent<Text>();
					Set(prefab, "screenRoot", officeScreen);
					Set(prefab, "screenMessages", new[] { "PC LOAD LETTER", "PAPER JAM", "OUT OF TONER" });
					var printer = Place("Printer", root);
					Box(printer);
					printer.AddComponent<AudioSource>();
					printer.AddComponent<Printer>();
					var printerButton = Obj("PrinterButton", printer.transform);
					printerButton.transform.localPosition = new Vector3(0.12f, 0, 0);
					Box(printerButton, 0.04f).gameObject.AddComponent<AudioSource>();
					printerButton.AddComponent<PrinterButton>();
					break;
			}
		}

		/// <summary>A spawned effect: a blank prefab tagged EndingFX, so that a restart clears any copy left in the room.</summary>
		static GameObject Effect(string name)
		{
			var fx = Prefab(name);
			fx.tag = "EndingFX";
			fx.AddComponent<MeshRenderer>();
			return fx;
		}

		static GameObject Sound(string name, AudioClip clip, bool loop)
		{
			var prefab = Prefab(name);
			var source = prefab.AddComponent<AudioSource>();
			source.clip = clip;
			source.loop = loop;
			return prefab;
		}

		static StanleyVoData Vo(string name, float seconds, float delay, string subtitle)
		{
			return new StanleyVoData { VOClip = Clip(name, seconds), delayInSeconds = delay, subtitle = subtitle };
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
