using UnityEngine;

/// <summary>
/// Mouse look: yaw turns the main camera's parent, pitch turns the camera. Only mouse movement turns
/// anything, so a rotation set elsewhere is kept.
/// </summary>
public class MouseControlPC : MonoBehaviour
{
	public static MouseControlPC Instance { get; private set; }

	public bool IsLookAllowed { get; set; }

	public float minPitch = -80f;
	public float maxPitch = 80f;

	void Awake()
	{
		Instance = this;
		IsLookAllowed = true;
	}

	void Update()
	{
		float dx = Input.GetAxis("Mouse X");
		float dy = Input.GetAxis("Mouse Y");
		if (!IsLookAllowed || dx == 0 && dy == 0)
			return;
		var cam = Camera.main;
		if (cam == null)
			return;

		// LookSensitivity is a percentage; 100 turns one degree per axis unit.
		float sensitivity = Game.LookSensitivity / 100f;
		var pitchTransform = cam.transform;
		var yawTransform = pitchTransform.parent != null ? pitchTransform.parent : pitchTransform;

		var yawAngles = yawTransform.localEulerAngles;
		yawAngles.y += dx * sensitivity;
		yawTransform.localEulerAngles = yawAngles;

		// Negative x looks up; moving the mouse up looks up unless the controls are inverted.
		var pitchAngles = pitchTransform.localEulerAngles;
		float pitch = MathEsc.WrapAngle180(pitchAngles.x) + (Game.instance.InvertControls ? 1 : -1) * dy * sensitivity;
		pitchAngles.x = Mathf.Clamp(pitch, minPitch, maxPitch);
		pitchTransform.localEulerAngles = pitchAngles;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}
