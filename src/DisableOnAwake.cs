/*
 * Deactivates its own game object as soon as it awakes.
 */
using UnityEngine;
public class DisableOnAwake : MonoBehaviour
{
	private void Awake()
	{
		base.gameObject.SetActive(false);
	}
}
