using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Holds an unlocked ending's poster before the camera until the player puts it on the wall.
/// </summary>
public class PosterShowcase : MonoBehaviour
{
	public enum PosterShowcaseMode
	{
		Inactive,
		Held,
		PutAway
	}

	public MeshRenderer meshRenderer;
	public PosterRewardParams targetHeldParams = new PosterRewardParams();
	[SerializeField] private float holdDistance = 0.5f;
	[SerializeField] private float putAwayTime = 0.5f;

	private bool isPaused;

	public PosterShowcaseMode CurrentMode { get; private set; }

	/// <summary>
	/// Shows the poster (its material, when given) before the camera.
	/// </summary>
	public void Hold(Material posterMaterial)
	{
		this.DOKill();
		gameObject.SetActive(true);
		if (posterMaterial != null)
			meshRenderer.material = posterMaterial;
		CurrentMode = PosterShowcaseMode.Held;
		FollowCamera();
	}

	private void LateUpdate()
	{
		if (CurrentMode == PosterShowcaseMode.Held && !isPaused)
			FollowCamera();
	}

	/// <summary>
	/// Keeps the poster in front of the camera, turned by targetHeldParams.relPitchYawRoll.
	/// </summary>
	private void FollowCamera()
	{
		var cam = Camera.main.transform;
		transform.position = cam.position + cam.forward * holdDistance;
		transform.rotation = cam.rotation * Quaternion.Euler(targetHeldParams.relPitchYawRoll);
	}

	/// <summary>
	/// Moves the poster to its place on the wall, then calls onComplete and goes inactive.
	/// </summary>
	public void PutAway(Vector3 position, Quaternion rotation, Action onComplete)
	{
		CurrentMode = PosterShowcaseMode.PutAway;
		var startPos = transform.position;
		var startRot = transform.rotation;
		float step = 0;
		DOTween.To(() => step, t =>
			{
				step = t;
				transform.position = Vector3.Lerp(startPos, position, t);
				transform.rotation = Quaternion.Slerp(startRot, rotation, t);
			}, 1f, putAwayTime)
			.SetEase(Ease.InOutSine)
			.SetTarget(this)
			.OnComplete(() =>
			{
				if (onComplete != null) onComplete();
				CurrentMode = PosterShowcaseMode.Inactive;
			});
	}

	/// <summary>
	/// While the game is paused the poster stays where it is and a put-away waits.
	/// </summary>
	public void OnGamePaused(bool paused)
	{
		isPaused = paused;
		if (paused)
			this.DOPause();
		else
			this.DOPlay();
	}
}
