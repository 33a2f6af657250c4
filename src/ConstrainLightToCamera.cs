/*
 * Each frame sets this object's yaw to the camera's, keeping pitch and roll from
 * DefaultOrientation.
 */
using UnityEngine;
public class ConstrainLightToCamera : MonoBehaviour
{
	public Camera camera;

	public Vector3 DefaultOrientation;

	private void Update()
	{
		base.transform.eulerAngles = new Vector3(DefaultOrientation.x, camera.transform.eulerAngles.y, DefaultOrientation.z);
	}
}
