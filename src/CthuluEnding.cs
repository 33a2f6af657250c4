/*
 * Resets the scene, reports the ending finished and waits for the countdown, then sets the Cthulhu
 * screen state and fades to black. When the fade completes, the callback swaps the room effects
 * for the hidden effect root, switches to campfire lighting, fades back in and sets brownish
 * linear fog ending 6.6 units out. Meanwhile four short shakes 0.1 s apart are followed by a
 * longer one.
 */
using UnityEngine;
using System.Collections;

public class CthuluEnding : BaseEnding
{
	[SerializeField]
	private GameObject fxRoot = null;

	public IEnumerator Start()
	{
		fxRoot.SetActive(false);

		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());

		game.screenWidget.SetScreenEndingState(Ending.Cthulhu);

		SceneLighting.FadeOut(0.5f, Color.black, 1.25f, delegate {
			game.SetRoomFxActive(false);
			fxRoot.SetActive(true);
			SceneLighting.StartCampfire();

			SceneLighting.FadeIn(1f);
			RenderSettings.fog = true;
			RenderSettings.fogMode = FogMode.Linear;
			RenderSettings.fogStartDistance = 0f;
			RenderSettings.fogEndDistance = 6.6f;
			RenderSettings.fogColor = new Color(0.5f, 0.4f, 0.1f);
		});

		yield return new WaitForSeconds(0.1f);
		Game.instance.ShakeCamera(0.05f, 0.1f);
		yield return new WaitForSeconds(0.1f);
		Game.instance.ShakeCamera(0.05f, 0.1f);
		yield return new WaitForSeconds(0.1f);
		Game.instance.ShakeCamera(0.05f, 0.1f);
		yield return new WaitForSeconds(0.1f);
		Game.instance.ShakeCamera(0.05f, 0.1f);

		yield return new WaitForSeconds(0.5f);

		Game.instance.ShakeCamera(0.05f, 0.5f);
	}

	public override void CleanUp()
	{
		// Turns off the fog that the fade callback enabled.
		RenderSettings.fog = false;
		Destroy(gameObject);
	}
}
