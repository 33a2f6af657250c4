/*
 * Restarts the scene and reports completion at once, then after the countdown fades to white over
 * one second. The fade's callback turns off the room, shows fxRoot, switches to dark lighting with
 * fog of density 0.24, fades back in and shakes the camera.
 */
using System.Collections;
using UnityEngine;

public class PandaEnding : BaseEnding
{
	[SerializeField] GameObject fxRoot;

	public IEnumerator Start()
	{
		fxRoot.SetActive(false);

		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());
		game.screenWidget.SetScreenEndingState(Ending.Panda);

		SceneLighting.FadeOut(1f, new UnityEngine.Color(1f, 1f, 1f), 0f, () =>
		{
			game.SetRoomFxActive(false);
			fxRoot.SetActive(true);

			SceneLighting.StartDarkRoom(0f);
			SceneLighting.TweenFog(1f, new Color32(40, 61, 71, 1), density: 0.24f, delay: 0f);
			SceneLighting.FadeIn(1f, 0f, null, changeColore: false);

			Game.instance.ShakeCamera(duration: 1f, strength: 0.1f);
        });
	}

	public override void CleanUp()
	{
		Destroy(gameObject);
	}
}
