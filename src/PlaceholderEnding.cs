/*
 * Shows the broken ending state and reports the ending finished after two seconds.
 */
using System.Collections;
using UnityEngine;

public class PlaceholderEnding : BaseEnding
{
	public IEnumerator Start()
	{
		Game game = Game.instance;

		game.screenWidget.SetScreenEndingState(Ending.Broken);

		yield return new WaitForSeconds(2f);

		game.OnEndingFinished();
	}

	public override void CleanUp()
	{
		Destroy(gameObject);
	}
}
