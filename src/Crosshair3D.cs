using UnityEngine;

/// <summary>
/// The player's pointer: a ray from the centre of the main camera's view, cast every frame, and the
/// item the player holds. Its MeshRenderer is the visible crosshair.
/// </summary>
public class Crosshair3D : MonoBehaviour, IPointer
{
	// Written by EndingMenu.ToggleCrosshair: 1 shown, 0 hidden.
	private const string showCrosshairPrefsKey = "ShowCrosshair";

	private MeshRenderer meshRenderer;
	private RaycastHit raycastHit;
	private bool shownBeforePause = true;

	public RaycastHit RaycastHit { get { return raycastHit; } }

	/// <summary>Set by Holdable when picked up, cleared when put down.</summary>
	public Holdable AttachedHoldable { get; set; }

	/// <summary>True while a widget is being manipulated (dragged) through the crosshair.</summary>
	public bool IsGrabbed { get; private set; }

	void Awake()
	{
		meshRenderer = GetComponent<MeshRenderer>();
	}

	void Start()
	{
		if (meshRenderer)
			meshRenderer.enabled = PlayerPrefs.GetInt(showCrosshairPrefsKey, 1) == 1;
		UpdateCameraRay();
	}

	// After Update, so the ray follows the camera as this frame left it.
	void LateUpdate()
	{
		UpdateCameraRay();
	}

	public void UpdateCameraRay()
	{
		var cam = Camera.main;
		RaycastHit hit;
		// Nothing hit leaves a default hit with a null collider.
		if (cam == null || !Physics.Raycast(cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)), out hit))
			hit = new RaycastHit();
		raycastHit = hit;
	}

	public void SetCrosshairGrabbed(bool grabbed)
	{
		IsGrabbed = grabbed;
	}

	/// <summary>
	/// Game.OnPauseOrResume passes true when pausing: the crosshair hides while paused and comes back
	/// as it was.
	/// </summary>
	public void OnGameUnpaused(bool paused)
	{
		if (!meshRenderer) return;
		if (paused)
		{
			shownBeforePause = meshRenderer.enabled;
			meshRenderer.enabled = false;
		}
		else
		{
			meshRenderer.enabled = shownBeforePause;
		}
	}
}
