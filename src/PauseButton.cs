/*
 * Destroys its own object in Start. Until then, a press plays the Pressed trigger and then toggles
 * the pause menu.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
	private Animator animator;

	private void Start()
	{
		Destroy(gameObject);
	}
	
	public void OnPress()
	{
		Util.SetAnimatorTriggerWithCallbacks(this, animator, "Pressed", "Pressed", null, () => Game.instance.TogglePauseMenu(), 0f);
	}

	private void OnPause(bool newState)
	{
		gameObject.SetActive(!newState);
	}
}
