/*
 * Deletes its own game object immediately, as soon as it awakes.
 */
using UnityEngine;
public class DestroyOnLoad : MonoBehaviour
{
	private void Awake()
	{
		Object.DestroyImmediate(base.gameObject);
	}
}
