/*
 * Floods the room. It picks a water material for the hardware tier, restarts the scene and reports
 * completion. After the countdown and a one-second pause it shows the effects, fades in a
 * saturation LUT over five seconds and tweens the water plane upward.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class OceanEnding : BaseEnding
{
	[SerializeField] GameObject fxRoot;
	[SerializeField] Transform waterPlane;
	[SerializeField] Texture3D saturationLUT;
	[SerializeField] Material waterNoDepthOrTrans;
	[SerializeField] Material waterNoRefraction;

	public IEnumerator Start()
	{
		// Low-end VR gets the no-depth material and never turns on the depth texture, which is why
		// CleanUp resets depthTextureMode only on other tiers.
		if (EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.LowEndVR, EffectsPlatform.PlatformComparison.Equals))
		{
			// must switch to no depth/trans shader so the water can render without any image fx active
			var meshRender = waterPlane.GetComponent<MeshRenderer>();
			meshRender.material = waterNoDepthOrTrans;
		}
		else
		{
			Camera.main.depthTextureMode = DepthTextureMode.Depth;

            // Every tier except low-end VR gets the depth texture; high-end VR also swaps to the
            // material without refraction.
            if (EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.HighEndVR, EffectsPlatform.PlatformComparison.Equals))
            {
                var meshRender = waterPlane.GetComponent<MeshRenderer>();
                meshRender.material = waterNoRefraction;
            }
		}

		fxRoot.SetActive(false);

		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());
		game.screenWidget.SetScreenEndingState(Ending.Ocean);

		yield return new WaitForSeconds(1f);

		fxRoot.SetActive(true);
		waterPlane.gameObject.SetActive(true);

		ColorCorrection.SetLUT(saturationLUT, 5f, 0f, Ease.Linear, null);

		// With head tracking the water rises to local Y -2.6 over 3 s; without it, to -1.81 over 8
		// s. Both use sine easing.
		if (EffectsPlatform.HasHeadTracking())
		{
			waterPlane.DOLocalMoveY(-2.6f, 3f).SetEase(Ease.InOutSine);
		}
		else
		{
			waterPlane.DOLocalMoveY(-1.81f, 8f).SetEase(Ease.InOutSine);
		}
	}

	public override void CleanUp()
	{
		if (!EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.LowEndVR, EffectsPlatform.PlatformComparison.Equals))
		{
			Camera.main.depthTextureMode = DepthTextureMode.None;
		}

		Destroy(gameObject);
	}
}
