/*
 * Desert ending. It prepares the water plane for the hardware tier, restarts the scene and reports
 * completion, then waits for the countdown plus 4.25 s and fades to black. The fade's callback
 * hides the scene through SceneObjectToggler, shows fxRoot, and fades back in with a LUT and fog.
 * CleanUp resets the depth texture on other tiers and restores the scene.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SandwormEnding : BaseEnding
{
	[SerializeField] GameObject fxRoot;
	[SerializeField] Texture3D colorCorrectionLUT;

	[SerializeField] Transform waterPlane;
	
	private Material lowEndWaterMaterial;
	private SceneObjectToggler sceneObjectToggler;

	public IEnumerator Start()
	{
		if (!EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.LowEndVR, EffectsPlatform.PlatformComparison.Equals))
		{
			Camera.main.depthTextureMode = DepthTextureMode.Depth;
		}
		else
		{
			MeshRenderer meshRender = waterPlane.GetComponent<MeshRenderer>();
			// On low-end VR a copy of the shared material gets the low-end water shader, leaving
			// the shared asset unchanged; OnDisable destroys the copy.
			lowEndWaterMaterial = new Material(meshRender.sharedMaterial);
			lowEndWaterMaterial.shader = Shader.Find("eldee/waterLowEnd");
			meshRender.material = lowEndWaterMaterial;
		}

		fxRoot.SetActive(false);

		Game game = Game.instance;
		// Kept in a field because CleanUp calls RestoreScene on the same toggler.
		sceneObjectToggler = game.GetComponent<SceneObjectToggler>();
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());
		game.screenWidget.SetScreenEndingState(Ending.Sandworm);

		yield return new WaitForSeconds(4.25f);
		
		SceneLighting.FadeOut(0.25f, Color.black, 0f, () =>
		{
			SceneLighting.StartDarkRoom(0f);
			
			sceneObjectToggler.HideScene();
			fxRoot.SetActive(true);

			SceneLighting.FadeIn(4f, 2f, null, changeColore: false);
			ColorCorrection.SetLUT(colorCorrectionLUT, 1f, 0f, Ease.Linear, null);
			SceneLighting.TweenFog(4f, new UnityEngine.Color32(11, 11, 4, 1), density: 0.01f, delay: 2f);
		});
	}

	private void OnDisable()
	{
		if (lowEndWaterMaterial != null)
		{
			Destroy(lowEndWaterMaterial);
		}
	}

	public override void CleanUp()
	{
		if (!EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.LowEndVR, EffectsPlatform.PlatformComparison.Equals))
		{
			Camera.main.depthTextureMode = DepthTextureMode.None;
		}

		sceneObjectToggler.RestoreScene();
		Destroy(gameObject);
	}
}
