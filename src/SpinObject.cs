using UnityEngine;

/// <summary>
/// Spins its transform about a local axis while enabled.
/// </summary>
public class SpinObject : MonoBehaviour
{
	[SerializeField] private Vector3 axis = new Vector3(0, 0, 1);
	[SerializeField] private float degreesPerSecond = 360f;

	void Update()
	{
		transform.Rotate(axis * (degreesPerSecond * Time.deltaTime));
	}
}
