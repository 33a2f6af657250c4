/*
 * Plays the asteroid ending by resetting the scene, reporting the ending finished, waiting for the
 * countdown and switching the screen to the asteroid state. It then fires six impacts at random
 * 0.15–0.45 s intervals and darkens the room. Each impact reuses the single child audio source and
 * parents its hit effect here, so CleanUp's destroy removes the effects too.
 */
using UnityEngine;
using System.Collections;

public class AsteroidEnding : BaseEnding
{
	[SerializeField]
	private GameObject asteroidHitEffectPrefab = null;

	[SerializeField]
	private AudioSource audioSource = null;

	public IEnumerator Start()
	{
		audioSource = GetComponentInChildren<AudioSource>();

		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());

		game.screenWidget.SetScreenEndingState(Ending.Asteroid);

		for (int i = 0; i < 6; ++i) {
			AsteroidHit();
			yield return new WaitForSeconds(Random.Range(0.15f, 0.45f));
		}

		SceneLighting.StartDarkRoom(0.5f);
	}

	public override void CleanUp()
	{
		Destroy(gameObject);
	}

	private void AsteroidHit()
	{
		// Play the impact sound somewhere around the room
		Vector3 hitPosition = 5f * Random.insideUnitSphere;
		// Flattening y keeps impacts on the floor plane, within 5 units on x and z.
		hitPosition.y = 0f;
		audioSource.transform.position = hitPosition;
		audioSource.pitch = Random.Range(0.85f, 1.15f);
		audioSource.volume = Random.Range(0.75f, 1f);
		audioSource.Play();

		GameObject hitEffect = (GameObject)Instantiate(asteroidHitEffectPrefab);
		hitEffect.transform.eulerAngles = new Vector3(0f, Random.Range(0f, 360f), 0f);
		SceneLighting.FlickerLights(0.25f);
		hitEffect.transform.SetParent(gameObject.transform, true);
	}
}
