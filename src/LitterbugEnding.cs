/*
 * Opens the door, spawns the dialog prefab and waits for the dialog's total length before closing
 * the door and reporting the ending finished. doorOpen tells CleanUp whether it still has to close
 * the door.
 */
using System.Collections;
using UnityEngine;

public class LitterbugEnding : BaseEnding
{
	[SerializeField] GameObject dialogPrefab;
	GameObject fx;
	bool doorOpen;

	public IEnumerator Start()
	{
		Game game = Game.instance;
		game.door.Open();
		doorOpen = true;

		fx = Instantiate(dialogPrefab);

		var dialogClip = fx.GetComponentInChildren<DialogPlayer>();
		yield return new WaitForSeconds(dialogClip.TotalLength);

		game.door.Close();
		doorOpen = false;

		game.OnEndingFinished();
	}

	public override void CleanUp()
	{
		if (doorOpen)
		{
			Game.instance.door.Close();
		}

		Destroy(fx);
		Destroy(gameObject);
	}
}
