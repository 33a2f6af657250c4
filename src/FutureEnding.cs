/*
 * Plays the forward time-travel animation first, then resets the scene, reports the ending
 * finished and runs the countdown before switching to the future screen state. It hides the room
 * effects, darkens the room with brown fog and breaks the backup machine. It also tweens in the
 * ending LUT and spawns the effect prefab under this object, which CleanUp destroys.
 */
using UnityEngine;
using System.Collections;

public class FutureEnding : BaseEnding
{
	public GameObject fxPrefab;
	private GameObject fx;

	[SerializeField]
	private Texture3D endingColorCorrectionLUT;

	private IEnumerator Start()
	{
		Game game = Game.instance;
		yield return StartCoroutine(game.timeMachineKeypadWidget.DoForwardsTimeAnimation());

		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());

		game.screenWidget.SetScreenEndingState(Ending.Future);

		game.SetRoomFxActive(false);

		SceneLighting.StartDarkRoom(3f, 2.5f);
		SceneLighting.TweenFog(4f, new Color(0.08f, 0.06f, 0.04f), 0.37f);
		game.backupMachine.BreakMachine();

		ColorCorrection.SetLUT(endingColorCorrectionLUT, 8f, 0.25f);

		fx = (GameObject)Instantiate(fxPrefab);
		fx.transform.SetParent(gameObject.transform, true);

		yield return new WaitForSeconds(2f);
	}

	public override void CleanUp()
	{
		Destroy(fx);
		Destroy(gameObject);
	}
}
