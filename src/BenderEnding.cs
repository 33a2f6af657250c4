/*
 * Resets the scene, reports the ending finished and waits for the countdown, then shows the
 * screen's ending state and enables the first child, the sliding monitor. After 2.5 seconds it
 * spawns the explosion effect under this object. It then waits until the screen widget's animator
 * reaches its loop state.
 */
using UnityEngine;
using System.Collections;

public class BenderEnding : BaseEnding
{
	[SerializeField]
	private GameObject bigBoomPrefab = null;
	private GameObject fx;

	public IEnumerator Start()
	{
		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());

		game.screenWidget.SetScreenEndingState(Ending.Bender);

		// Monitor slides down;
		transform.GetChild(0).gameObject.SetActive(true);
		yield return new WaitForSeconds(2.5f);

		fx = (GameObject)Instantiate(bigBoomPrefab);
		fx.transform.SetParent(transform, true);

		Animator animator = game.screenWidget.gameObject.GetComponentInChildren<Animator>();
		yield return new WaitWhile(() => {
			return !animator.GetCurrentAnimatorStateInfo(0).IsName("ending_bender_loop");
		});
	}

	public override void CleanUp()
	{
		// The effect is also parented here, so it is destroyed either way; destroying it by name
		// keeps it explicit.
		Destroy(fx);
		Destroy(gameObject);
	}
}
