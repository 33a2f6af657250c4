/*
 * Plays the keypad's backwards-time animation first, then restarts the scene, reports completion,
 * runs the countdown, sets the screen and breaks the backup machine. The callback of a one-second
 * white fade hides the room, shows effectsObject, switches to campfire lighting and tweens in
 * brown fog.
 */
using System.Collections;
using UnityEngine;

public class PastEnding : BaseEnding
{
	[SerializeField] GameObject effectsObject;

	public IEnumerator Start()
	{
		effectsObject.SetActive(false);

		Game game = Game.instance;
		yield return StartCoroutine(game.timeMachineKeypadWidget.DoBackwardsTimeAnimation());

		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());
		game.screenWidget.SetScreenEndingState(Ending.Past);
		
		game.backupMachine.BreakMachine();

		SceneLighting.FadeOut(1f, new UnityEngine.Color(1f, 1f, 1f), 0f, () =>
		{
			game.SetRoomFxActive(false);
			effectsObject.SetActive(true);
			SceneLighting.StartCampfire();
			SceneLighting.FadeIn(0.5f, 0f, null, changeColore: false);
			SceneLighting.TweenFog(2f, new Color(0.5f, 0.4f, 0.1f), density: 0.36f, delay: 0f);
		});
	}

	public override void CleanUp()
	{
		Destroy(gameObject);
	}
}
