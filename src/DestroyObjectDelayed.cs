/*
 * Destroys its whole game object delay seconds after Start, through a coroutine on this component.
 */
using System.Collections;
using UnityEngine;
public class DestroyObjectDelayed : MonoBehaviour
{
	[SerializeField]
	private float delay;

	private void Start()
	{
		StartCoroutine(DoIt());
	}

	private IEnumerator DoIt()
	{
		yield return new WaitForSeconds(delay);
		Object.Destroy(base.gameObject);
	}
}
