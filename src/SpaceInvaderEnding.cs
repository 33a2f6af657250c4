/*
 * Restarts the scene and reports completion, then after the countdown sets the screen, starts
 * red-alert lighting and activates the first child, whose Animator plays the invasion. The camera
 * shakes 1.75 s later, and the coroutine waits until layer 0's normalized time passes 1.
 */
using System.Collections;
using UnityEngine;

public class SpaceInvaderEnding : BaseEnding
{
	public IEnumerator Start()
	{
		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());

		game.screenWidget.SetScreenEndingState(Ending.SpaceInvader);
		SceneLighting.StartRedAlert(1f);

		transform.GetChild(0).gameObject.SetActive(true);

		Animator animator = GetComponentInChildren<Animator>();

		yield return new WaitForSeconds(1.75f);

		Game.instance.ShakeCamera(duration: 1f, strength: 1f);

		// wait for the animation to end
		yield return new WaitWhile(() => animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1.0f);
	}

	public override void CleanUp()
	{
		Destroy(gameObject);
	}
}
