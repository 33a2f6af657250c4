/*
 * Checks how SceneLighting drives the lighting manager, the colour grading, the fog and the
 * keyboard colour, and how shakes move the camera and the rigid bodies. The tests start effects
 * such as red alert, strobe, dark room, fades and theme switches, wait past their tweens and read
 * the manager's crossfade, intensities and override amounts. The keyboard is checked through
 * Colore's current Chroma colour, and the pause fade and ResetLighting are checked to set
 * everything back.
 */
using Corale.Colore.Core;
using Example;
using UnityEngine;
using Xunit;
using Color = UnityEngine.Color;

/// <summary>
/// Starts in a room already playing, so lighting calls act on a live scene.
/// </summary>
public class LightingTests : PlayingRoomTest
{
	/// <summary>
	/// Looked up on each access, so it follows whichever manager the scene holds.
	/// </summary>
	static LightmapInterpolationManager Lm { get { return Object.FindObjectOfType<LightmapInterpolationManager>(); } }
	static LightingTheme Theme(string name) { return Get<LightingTheme>("Lighting/" + name); }
	static ColorCorrection Grading { get { return ColorCorrection._instance; } }
	static GameObject Decal { get { return Host.Find("RoomFX/BlacklightDecal"); } }
	/// <summary>
	/// Compares the string forms of the two colours, since the Chroma colour is a different type
	/// from Unity's.
	/// </summary>
	static void AssertKeyboard(Color c) { Assert.Equal(new Corale.Colore.Core.Color(c.r, c.g, c.b).ToString(), Chroma.Instance.Current.ToString()); }

	[Fact]
	public void RedAlertPulsesWithTheKeyboardAndStrobeFlipsUntilStopped()
	{
		SceneLighting.StartRedAlert(0.5f);
		host.Wait(0.5f);
		Assert.Same(Theme("RedAlert"), Lm.ThemeB);
		Assert.Equal(1, Lm.ThemeCrossfade);
		var intensity = Lm.GlobalLightIntensity;
		// Red alert pulses, so half a second in the intensity is between its ends, and the
		// keyboard shows red scaled by it.
		Assert.InRange(intensity, 0.05f, 0.95f);
		AssertKeyboard(Color.red * intensity);
		SceneLighting.StopRedAlert();
		SceneLighting.StartStrobe(0.2f);
		host.Wait(0.25f);
		// Stopping the alert leaves the intensity where it was; a quarter second into the strobe
		// it is unchanged.
		Assert.Equal(intensity, Lm.GlobalLightIntensity);
		Lm.GlobalLightIntensity = 1;
		host.Wait(0.2f);
		// Set to 1, the strobe flips the intensity to 0 with the keyboard black and then back to
		// 1, 0.2 s each; half a second after StopStrobe it rests at 0.
		Assert.Equal(0, Lm.GlobalLightIntensity);
		AssertKeyboard(Color.black);
		host.Wait(0.2f);
		Assert.Equal(1, Lm.GlobalLightIntensity);
		SceneLighting.StopStrobe();
		host.Wait(0.5f);
		Assert.Equal(0, Lm.GlobalLightIntensity);
	}

	[Fact]
	public void DarkRoomFlickerFlashFogAndOverrideFadesRunTheirCallbacks()
	{
		SceneLighting.StartDarkRoom(0.5f);
		host.Wait(0.6f);
		Assert.Equal(1, Theme("DarkRoom").LightIntensity);
		AssertKeyboard(Color.black);
		Lm.GlobalLightIntensity = 1;
		SceneLighting.FlickerLights(0.5f);
		SceneLighting.FlashWhite();
		// The flash sets the colour override and the specular transition to 1 at once, and within
		// 1.1 s the override is 0 again and the flicker has left the lights off.
		Assert.Equal(1, Lm.ColorOverrideAmount);
		Assert.Equal(1, Shader.GetGlobalFloat("_SpecularOverrideTransition"));
		host.Wait(1.1f);
		Assert.True(Lm.GlobalLightIntensity == 0 && Lm.ThemeCrossfade == 1 && Lm.ColorOverrideAmount == 0);
		int calls = 0;
		SceneLighting.FadeOut(0.5f, Color.red, 0, () => calls++);
		host.Wait(0.6f);
		Assert.Equal(1, Lm.ColorOverrideAmount);
		AssertKeyboard(Color.red);
		SceneLighting.FadeIn(0.5f, 0, () => calls++);
		SceneLighting.TweenDiffuseOverride(0.5f, Color.blue, 0.5f, 0, () => calls++);
		SceneLighting.TweenFog(0.5f, Color.grey, 0.2f);
		host.Wait(0.6f);
		// All three callbacks ran, one each for FadeIn, the diffuse tween and, earlier, FadeOut.
		Assert.True(calls == 3 && Lm.ColorOverrideAmount == 0 && RenderSettings.fog);
		Assert.Equal(0.5f, Shader.GetGlobalFloat("_DiffuseOverrideTransition"));
		Assert.Equal(0.2f, RenderSettings.fogDensity, 4);
	}

	[Fact]
	public void BlacklightAndLutAreSavedByThePauseFadeAndResetLightingPutsAllBack()
	{
		Assert.False(Decal.activeSelf);
		Assert.Equal("blacklightShader", Decal.GetComponent<Renderer>().material.shader.name);
		var lut = new Texture3D(2, 2, 2, TextureFormat.RGBA32, false);
		bool blended = false;
		ColorCorrection.SetLUT(lut, 0.5f, 0, DG.Tweening.Ease.Linear, () => blended = true);
		SceneLighting.TweenFog(0, Color.grey, 0.3f);
		SceneLighting.ToggleBlacklight(true);
		host.Wait(0.25f);
		// A quarter second into the half-second blend the LUT is between 0.3 and 0.7 of the way.
		Assert.InRange(Grading.BlendAmount, 0.3f, 0.7f);
		host.Wait(0.35f);
		Assert.True(blended && Decal.activeSelf && Lm.BlacklightOverride == 1);
		host.Key("pause");
		host.Wait(0.3f);
		// The pause fade swaps in linear fog with an end distance of 0, the neutral LUT and no
		// decal; unpausing puts back the squared exponential fog, the end distance of 300, the
		// decal and the saved LUT.
		Assert.True(RenderSettings.fogMode == FogMode.Linear && RenderSettings.fogEndDistance == 0);
		Assert.Same(Grading.NeutralLUT, Grading.CurrentLUT);
		Assert.False(Decal.activeSelf);
		host.Key("pause");
		host.Wait(0.6f);
		Assert.True(RenderSettings.fogMode == FogMode.ExponentialSquared && Decal.activeSelf);
		Assert.Equal(300, RenderSettings.fogEndDistance, 2);
		Assert.Same(lut, Grading.CurrentLUT);
		SceneLighting.StartRedAlert();
		Lm.ScreenLightIntensity = 0.2f;
		Lm.DiffuseOverrideAmount = 0.7f;
		host.Wait(0.5f);
		// After ResetLighting the neutral LUT, the Overhead theme in slot A, full light, no
		// diffuse override and no fog are back, and the keyboard shows the resting green.
		SceneLighting.ResetLighting();
		Assert.Same(Grading.NeutralLUT, Grading.CurrentLUT);
		Assert.Same(Theme("Overhead"), Lm.ThemeA);
		Assert.True(Lm.ThemeCrossfade == 0 && Lm.GlobalLightIntensity == 1 && Lm.ScreenLightIntensity == 1);
		Assert.True(Lm.DiffuseOverrideAmount == 0 && RenderSettings.fogDensity == 0);
		AssertKeyboard(new Color(.12f, .29f, .12f));
	}

	[Fact]
	public void ThemesGoToTheSlotHoldingThemOrTheHiddenOne()
	{
		SceneLighting.StartCampfire();
		Assert.True(Lm.ThemeCrossfade == 1 && Lm.ThemeA == Theme("Overhead"));
		// The keyboard shows the campfire's ambient colour times 10.
		AssertKeyboard(Theme("CampFire").AmbientColor * 10);
		Lm.ThemeCrossfade = 0.3f;
		// With the crossfade at 0.3, red alert goes into slot B and the crossfade runs to 1.
		SceneLighting.StartRedAlert();
		host.Wait(0.3f);
		Assert.True(Lm.ThemeB == Theme("RedAlert") && Lm.ThemeCrossfade == 1);
		SceneLighting.StartOverheadLighting(0.5f);
		host.Wait(0.6f);
		Assert.True(Lm.ThemeA == Theme("Overhead") && Lm.ThemeCrossfade == 0);
	}

	[Fact]
	public void ThemeIntensityScalesEachLightClampedAndSwitchesItOffAtZero()
	{
		var theme = Theme("CampFire");
		var light = Get<Light>("Lighting/CampFire/CampFire Light");
		theme.LightIntensity = 0.25f;
		// The intensity sets both the light's intensity and its shadow strength, so 0.25 gives
		// 0.25 for each.
		Assert.True(light.intensity == 0.25f && light.shadowStrength == 0.25f);
		// 1.4 is clamped to 1 on the theme and on the light.
		theme.LightIntensity = 1.4f;
		Assert.True(theme.LightIntensity == 1 && light.intensity == 1 && light.enabled);
		theme.LightIntensity = 0;
		Assert.False(light.enabled);
		Lm.DarkRoomLightingTheme = null;
		Lm.GlobalLightIntensity = 0.5f;
		// With no dark-room theme the ambient light follows the Overhead theme times the global
		// intensity: 0.5 halves it.
		Assert.Equal(Theme("Overhead").AmbientColor * 0.5f, RenderSettings.ambientLight);
	}

	[Fact]
	public void ShakeCameraPushesTheRigidBodiesAndResetPutsThemBack()
	{
		var cam = Camera.main.transform;
		var chair = Get<Rigidbody>("Props/Chair");
		var home = chair.transform.position;
		Game.ShakeCamera(0.5f, 0.1f);
		host.Wait(0.2f);
		// Mid-shake the camera is off its rest and the chair has picked up speed; after the shake
		// the camera is back at local zero.
		Assert.True(cam.localPosition != Vector3.zero && chair.velocity != Vector3.zero);
		host.Wait(0.4f);
		Assert.Equal(Vector3.zero, cam.localPosition);
		chair.transform.position += Vector3.up;
		Game.rigidBodies.Reset();
		// Reset puts the chair back where it started, still and kinematic, and RigidbodyUseGravity
		// hands it back to physics.
		Assert.True(chair.transform.position == home && chair.velocity == Vector3.zero && chair.isKinematic);
		Game.RigidbodyUseGravity();
		Assert.True(chair.useGravity && !chair.isKinematic);
	}
}
