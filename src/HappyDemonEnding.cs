/*
 * Resets the scene, reports the ending finished and waits for the countdown. It then reveals the
 * effects, staggers their bounce animations, hides the demon renderers through the Game's toggler
 * and sets the screen state. CleanUp restores those renderers.
 */
using UnityEngine;
using System.Collections;

public class HappyDemonEnding : BaseEnding
{
	[SerializeField]
	private GameObject fxRoot = null;
	private SceneObjectToggler sceneObjectToggler;

	public IEnumerator Start()
	{
		fxRoot.SetActive(false);
		Game game = Game.instance;
		sceneObjectToggler = game.GetComponent<SceneObjectToggler>();
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());

		fxRoot.SetActive(true);

		Animator[] animators = fxRoot.GetComponentsInChildren<Animator>(true);
		float animtime = 0f;
		// Spreads start times evenly: with 4 animators they start at 0, 0.25, 0.5 and 0.75 of the
		// clip.
		float increment = 1f / animators.Length;
		foreach (var anim in animators)
		{
			anim.Play("bounce", 0, animtime);
			animtime += increment;
			if (animtime >= 1f) {
				animtime -= 1f;
			}
		}

		sceneObjectToggler.HideHappyDemonRenderers();

		game.screenWidget.SetScreenEndingState(Ending.HappyDemon);
	}

	public override void CleanUp()
	{
		sceneObjectToggler.RestoreHappyDemonRenderers();
		Destroy(gameObject);
	}
}
