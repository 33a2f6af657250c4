/*
 * Resets the scene, reports the ending finished and waits for the countdown. It then applies the
 * ending LUT, shows the effects, hides the room effects and shakes the camera. Two rubble spawns
 * follow, each with a light flicker that lasts as long as its random 1–1.5 s wait. After that the
 * room darkens with fog and rubble keeps spawning every 6–12 s.
 */
using UnityEngine;
using System.Collections;

public class EarthquakeEnding : BaseEnding
{
	[SerializeField]
	private GameObject fxRoot = null;

	[SerializeField]
	private GameObject rubblePrefab = null;

	[SerializeField]
	Texture3D endingColorCorrectionLUT;

	public IEnumerator Start()
	{
		fxRoot.SetActive(false);

		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());

		ColorCorrection.SetLUT(endingColorCorrectionLUT, 4f, 0.5f);

		game.screenWidget.SetScreenEndingState(Ending.Earthquake);

		fxRoot.SetActive(true);
		game.SetRoomFxActive(false);
		Game.instance.ShakeCamera(2.5f, 0.1f);

		for (int i = 0; i < 2; ++i) {
			GameObject rubble = (GameObject)Instantiate(rubblePrefab);
			rubble.transform.SetParent(transform, true);

			float nextFlicker = Random.Range(1f, 1.5f);
			SceneLighting.FlickerLights(nextFlicker);
			yield return new WaitForSeconds(nextFlicker);
		}

		SceneLighting.StartDarkRoom(0.5f);
		SceneLighting.TweenFog(2f, new Color32(21, 20, 18, 1), 0.55f);

		// This loop never ends on its own; CleanUp stops it with StopAllCoroutines before
		// destroying the object.
		while (true) {
			GameObject rubble = (GameObject)Instantiate(rubblePrefab);
			rubble.transform.SetParent(transform, true);

			float nextFlicker = Random.Range(6f, 12f);
			yield return new WaitForSeconds(nextFlicker);
		}
	}

	public override void CleanUp()
	{
		StopAllCoroutines();
		Destroy(gameObject);
	}
}
