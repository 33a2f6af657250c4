using UnityEngine;
using System.Collections;

public class BrokenEnding : BaseEnding
{
	public IEnumerator Start()
	{
		Game game = Game.instance;
		game.screenWidget.SetScreenEndingState(Ending.Broken);

		// Three seconds showing the broken screen before the room is dimmed.
		yield return new WaitForSeconds(3f);

		SceneLighting.StartDarkRoom(0.5f);
		SceneLighting.ChangeScreenIntensity(0.05f, time: 0.5f);

		yield return new WaitForSeconds(0.5f);

		// Only here is the ending reported finished, after the dimming has begun.
		game.OnEndingFinished();
	}

	public override void CleanUp()
	{
		Destroy(gameObject);
	}
}
