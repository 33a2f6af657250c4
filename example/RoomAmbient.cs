using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scene;

namespace Example
{
	/// <summary>The room's ambient behaviours, lighting extras and UI (pause menu, settings).</summary>
	public static partial class Room
	{
		static GameObject Root(string name) { return roots.First(r => r.name == name); }

		static void BuildAmbient()
		{
			var game = Root("Game").GetComponent<Game>();
			var cam = Root("Player").GetComponentInChildren<Camera>(true);
			var statics = Root("Static").transform;

			// What the pause key shows once the pause fade is done.
			var pauseMenu = Prefab("PauseMenu");
			pauseMenu.AddComponent<Canvas>();
			Obj("Title", pauseMenu.transform).AddComponent<Text>().text = "Paused";
			Set(game, "pauseMenuPrefab", pauseMenu);

			// The hardware the effects are made for; it wakes before the objects that ask it.
			Obj("EffectsPlatform").AddComponent<EffectsPlatform>();
			cam.gameObject.AddComponent<ColorCorrectionEffect>();
			var vrGuide = Obj("VRGuide").AddComponent<PlatformTargetedObject>();
			vrGuide.TargetedPlatformMask = (int)(EffectsPlatform.PlatformHardware.LowEndVR | EffectsPlatform.PlatformHardware.HighEndVR);
			vrGuide.ComparisonType = EffectsPlatform.PlatformComparison.Equals;

			// Lighting extras: the decals' shader is the one the blacklight swaps, a flickering campfire, a lamp that follows the view.
			var lighting = Root("Lighting");
			Set(lighting.GetComponent<SceneLighting>(), "blacklightShaderNoStencil", Shader.Find("Decal"));
			lighting.transform.Find("CampFire/CampFire Light").gameObject.AddComponent<LightFlicker>();
			var lamp = Obj("DeskLamp", lighting.transform).AddComponent<ConstrainLightToCamera>();
			lamp.gameObject.AddComponent<Light>();
			lamp.camera = cam;
			lamp.DefaultOrientation = new Vector3(50, 0, 0);

			var led = Obj("StatusLight", statics);
			led.AddComponent<MeshRenderer>();
			Obj("Glow", led.transform).AddComponent<Light>();
			Set(Set(led.AddComponent<RandomBlink>(), "RandomMin", 0.3f), "RandomMax", 0.8f);
			var sign = Obj("Sign", statics).AddComponent<MeshRenderer>();
			sign.sharedMaterial = new Material(Shader.Find("Standard"));
			Set(Set(sign.gameObject.AddComponent<Voober>(), "targetRenderers", new Renderer[] { sign }), "lerpToColor", Color.red);
			Root("Props").transform.Find("Chair").gameObject.AddComponent<ConstrainChairRotation>();

			// Sounds of the room (not under Static, which endings hide): a hum that starts after a while and repeats
			// with gaps, creaks about the room, a fan.
			var hum = Obj("AmbientHum").AddComponent<AudioSource>();
			hum.clip = Clip("hum", 1);
			hum.playOnAwake = false;
			Set(Set(hum.gameObject.AddComponent<RandomLoopingAudioSource>(), "minRandomness", 1f), "maxRandomness", 2f);
			Set(Set(hum.gameObject.AddComponent<DelayAudioStart>(), "Delay", 0.5f), "Randomness", 0.5f);
			var creaks = Obj("Creaks").AddComponent<RandomSoundFXEmitter>();
			Set(Set(Set(creaks, "frequencyMin", 4f), "frequencyMax", 8f), "radius", 1f);
			var fan = Obj("Fan").AddComponent<AudioSource>();
			fan.clip = Clip("fan", 2);
			fan.loop = true;
			Set(Set(Set(fan.gameObject.AddComponent<AudioSourceRandomizer>(), "minPitch", 0.9f), "maxPitch", 1.1f), "minVolume", 0.8f);

			// Objects that only live for a moment or only in the editor.
			Set(Obj("DustPuff").AddComponent<DestroyObjectDelayed>(), "delay", 2f);
			Obj("EditorGuides").AddComponent<DestroyOnLoad>();
			Obj("LoadingCover").AddComponent<DisableOnAwake>();

			// The nuke switch's warning light is on only while the switch is revealed.
			var nuke = Root("NukeSwitch").GetComponent<NukeSwitch>();
			var warning = Obj("WarningLight", nuke.transform);
			var toggler = nuke.gameObject.AddComponent<NukeObjectComponentToggler>();
			toggler.nukeObject = nuke;
			toggler.activateOnReveal = new[] { warning };
			toggler.deactivateOnHide = new[] { warning };
			Root("CountDown").AddComponent<CountDownAnimEvents>().showCardSounds = new[] { Clip("card1"), Clip("card2"), Clip("card3") };

			// Touch and VR screen UI.
			Obj("TouchIndicator", cam.transform).AddComponent<TouchIndicator>().gameObject.AddComponent<Image>();
			Obj("PauseButton").AddComponent<PauseButton>().gameObject.AddComponent<Animator>();
			Obj("PlayerMissingUI").AddComponent<Canvas>().gameObject.AddComponent<PlayerMissingUI>();
		}
	}
}
