using System;
using UnityEngine;

/// <summary>
/// How the showcase holds a poster before the camera.
/// </summary>
[Serializable]
public class PosterRewardParams
{
	// Pitch, yaw and roll in degrees, relative to the camera.
	public Vector3 relPitchYawRoll;
}
