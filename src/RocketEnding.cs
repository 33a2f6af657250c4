/*
 * Rocket launch. It restarts the scene, reports completion and shakes the camera during the
 * countdown. Then it sets the screen and plays the launch audio; 0.25 s later it spawns rubble,
 * flickers the lights, shows the monolith and shakes lightly. The monkey audio follows 5 s later
 * and the timpani 1 s after that.
 */
using System.Collections;
using UnityEngine;

public class RocketEnding : BaseEnding
{
	[SerializeField] AudioSource monkeyAudio;
	[SerializeField] AudioSource launchAudio;
	[SerializeField] AudioSource timpaniAudio;
	[SerializeField] GameObject rubblePrefab;
	[SerializeField] GameObject monolith;

	public IEnumerator Start()
	{
		monolith.SetActive(false);

		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();

		Game.instance.ShakeCamera(3.75f, 0.2f);

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());
		game.screenWidget.SetScreenEndingState(Ending.Rocket);

		launchAudio.Play();

		yield return new WaitForSeconds(0.25f);

		Instantiate(rubblePrefab);
		SceneLighting.FlickerLights(1f);
		monolith.SetActive(true);
		Game.instance.ShakeCamera(5f, 0.01f);

		yield return new WaitForSeconds(5f);

		monkeyAudio.Play();

		yield return new WaitForSeconds(1f);

		timpaniAudio.Play();
	}

	public override void CleanUp()
	{
		Destroy(gameObject);
	}
}
