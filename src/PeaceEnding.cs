/*
 * Opens the door and spawns the dialog effect, waiting the dialog's length plus two seconds before
 * closing the door, reporting completion and starting the ergophobia timer.
 */
using System.Collections;
using UnityEngine;

public class PeaceEnding : BaseEnding
{
	public GameObject fxPrefab;
	GameObject fx;
	bool doorOpen;

	public IEnumerator Start()
	{
		Game game = Game.instance;
        game.door.Open();
        doorOpen = true;

        fx = Instantiate(fxPrefab);

		var dialogClip = fx.GetComponentInChildren<DialogPlayer>();
		yield return new WaitForSeconds(dialogClip.TotalLength + 2f);

        game.door.Close();
        doorOpen = false;

        game.OnEndingFinished();

		// Start the ergophobia timer in the peace ending
		Game.instance.StartErgophobiaTimer();
	}

	public override void CleanUp()
	{
        if (doorOpen)
        {
            // If the ending is cut short with the door open, the arm is sent to a state behind the
            // door before the door closes.
            ArmController arm = FindObjectOfType<ArmController>();
            arm.SetState("back_behind_door_04");

            Game.instance.door.Close();
        }

		Destroy(fx);
		Destroy(gameObject);
	}
}
