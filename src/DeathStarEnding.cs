/*
 * Resets the scene, reports the ending finished and waits for the countdown. It then shows the
 * effects, applies the blowout LUT, shakes the camera and fades to white. The fade callback spawns
 * debris under this object, fades back in, darkens the room over 8 seconds and eases to the
 * post-blowout LUT over 12.
 */
using UnityEngine;
using System.Collections;

public class DeathStarEnding : BaseEnding
{
	[SerializeField]
	private Texture3D blowoutCorrection = null;

	[SerializeField]
	private Texture3D postBlowoutCorrection = null;

	[SerializeField]
	private GameObject fxRoot = null;

	[SerializeField]
	private GameObject debrisPrefab = null;

	public IEnumerator Start()
	{
		fxRoot.SetActive(false);

		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());

		game.screenWidget.SetScreenEndingState(Ending.DeathStar);

		fxRoot.SetActive(true);

		ColorCorrection.SetLUT(blowoutCorrection, 2f, 0f);

		Game.instance.ShakeCamera(2f, 0.05f);

		SceneLighting.FadeOut(0.5f, Color.white, 2.5f, delegate {
			GameObject debris = (GameObject)Instantiate(debrisPrefab);
			debris.transform.SetParent(transform, true);

			SceneLighting.FadeIn(1f);
			SceneLighting.StartDarkRoom(8f);

			ColorCorrection.SetLUT(postBlowoutCorrection, 12f, 0f, DG.Tweening.Ease.InOutSine);
		});
	}

	public override void CleanUp()
	{
		Destroy(gameObject);
	}
}
