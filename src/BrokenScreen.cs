/*
 * Registers its own object as the given screen's broken monitor and deactivates itself; with no
 * screen it logs an error and stays active.
 */
using UnityEngine;
public class BrokenScreen : MonoBehaviour
{
	[SerializeField]
	private ScreenController screenToBreak;

	private void Awake()
	{
		if (screenToBreak == null)
		{
			Debug.LogError("Missing ScreenToBreak!");
			return;
		}
		screenToBreak.brokenMonitor = base.gameObject;
		base.gameObject.SetActive(false);
	}
}
