/*
 * Turns a chair to follow the main camera's yaw while the camera is nearby. Awake records the
 * chair's starting angles and its yaw offset from the camera. Start snaps the chair to that offset
 * at once. Update then eases each axis toward it by at most maxDegreesPerFrame.
 */
using UnityEngine;
public class ConstrainChairRotation : MonoBehaviour
{
	[SerializeField]
	[Tooltip("The max distance from the camera that the chair will match the player's rotation.")]
	private float maxUpdateDistance = 0.35f;

	[SerializeField]
	private float maxDegreesPerFrame = 3f;

	private Vector3 originalRotation;

	private float originalYawOffset;

	private void Awake()
	{
		originalRotation = base.transform.localEulerAngles;
		originalYawOffset = originalRotation.y - Camera.main.transform.eulerAngles.y;
	}

	private void Start()
	{
		base.transform.localEulerAngles = new Vector3(originalRotation.x, Camera.main.transform.eulerAngles.y + originalYawOffset, originalRotation.z);
	}

	private void Update()
	{
		Transform transform = Camera.main.transform;
		Vector3 position = transform.position;
		Vector2 a = new Vector2(position.x, position.z) - new Vector2(base.transform.position.x, base.transform.position.z);
		// The squared horizontal distance is compared directly with maxUpdateDistance, so the
		// default 0.35 follows a camera within about 0.59 units.
		float sqrMagnitude = a.sqrMagnitude;
		if (sqrMagnitude <= maxUpdateDistance)
		{
			Vector3 vector = new Vector3(originalRotation.x, transform.eulerAngles.y + originalYawOffset, originalRotation.z);
			base.transform.localEulerAngles = new Vector3(Mathf.MoveTowardsAngle(base.transform.localEulerAngles.x, vector.x, maxDegreesPerFrame), Mathf.MoveTowardsAngle(base.transform.localEulerAngles.y, vector.y, maxDegreesPerFrame), Mathf.MoveTowardsAngle(base.transform.localEulerAngles.z, vector.z, maxDegreesPerFrame));
		}
	}
}
