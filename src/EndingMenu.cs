/*
 * A pop-up menu whose buttons trigger endings and toggle options through the game singleton. Awake
 * stores the menu's scale, shrinks it to zero, hides it and disables this component. Open and
 * Close tween the scale, and Close hides the menu once its tween ends. Ending handlers set up the
 * scene, often handing a tool to the game's pointer, then close the menu.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.Utility;

public class EndingMenu : MonoBehaviour
{
	[SerializeField]
	private Transform menuRoot;

	private Vector3 openScale;

	private bool isOpen;

	private void Awake()
	{
		base.transform.position = Vector3.zero;
		openScale = menuRoot.localScale;
		menuRoot.localScale = Vector3.zero;
		menuRoot.gameObject.SetActive(false);
		this.enabled = false;
	}

	private void Update()
	{
	}

	public void Toggle()
	{
	}

	public void Close()
	{
		isOpen = false;
		// DOKill stops any running open or close tween so the two do not fight over the scale.
		menuRoot.DOKill();
		menuRoot.DOScale(0f, 0.25f).SetEase(Ease.InBack).OnComplete(Hide);
	}

	private void Hide()
	{
		menuRoot.gameObject.SetActive(false);
	}

	public void Open()
	{
		menuRoot.DOKill();
		isOpen = true;
		menuRoot.gameObject.SetActive(true);
		menuRoot.DOScale(openScale, 0.25f).SetEase(Ease.OutBack);
	}

	public void DoEnding(int endingIndex)
	{
		Close();
		Game.instance.CancelPeaceTimer();
		Game.instance.SetModeEnding((Ending)endingIndex);
	}

	public void DoEndingCoffee(int endingIndex)
	{
		Game instance = Game.instance;
		instance.CancelPeaceTimer();
		// This is read before RestartScene is called; the Restart coroutine is started by name
		// only when the game was not already restarting.
		bool flag = instance.state.Mode == Game.Mode.Restarting;
		instance.RestartScene();
		instance.forceCoffeeEnding = true;
		if (!flag)
		{
			instance.StartCoroutine("Restart");
		}
		Close();
	}

	public void DoEndingBloodyBaby(int endingIndex)
	{
		StartCoroutine(EndingBloodyBaby(endingIndex));
	}

	private IEnumerator EndingBloodyBaby(int endingIndex)
	{
		Hammer hammer = Game.instance.hammerWidget;
		hammer.gameObject.SetActive(true);
		HammerDrawer hammerDrawerWidget = Object.FindObjectOfType<HammerDrawer>();
		hammerDrawerWidget.Reveal();
		hammer.Reveal();
		// Waits frame by frame until the drawer stops revealing before handing the hammer to the
		// pointer.
		while (hammerDrawerWidget.mode == WidgetMode.Revealing)
		{
			yield return new WaitForEndOfFrame();
		}
		hammer.PickUp(Game.instance.pointer);
		Close();
	}

	public void DoEndingPapersPlease()
	{
		GameObject gameObject = GameObject.Find("Widget - Passport");
		// Every direct child of the passport object is activated.
		foreach (Transform item in gameObject.transform)
		{
			item.gameObject.SetActive(true);
		}
		Stamp stamp = UnityEngine.Object.FindObjectOfType<Stamp>();
		stamp.PickUp(Game.instance.pointer);
		Close();
	}

	public void ClearSave()
	{
		Game.instance.ClearSave();
	}

	public void ToggleCrosshair()
	{
		Crosshair3D crosshair3D = UnityEngine.Object.FindObjectOfType<Crosshair3D>();
		MeshRenderer component = crosshair3D.GetComponent<MeshRenderer>();
		component.enabled = !component.enabled;
		// The crosshair choice is stored as 1 or 0 under ShowCrosshair; the FPS toggle below is
		// not stored.
		PlayerPrefs.SetInt("ShowCrosshair", component.enabled ? 1 : 0);
	}

	public void ToggleFPSCounter()
	{
		FPSCounter fPSCounter = UnityEngine.Object.FindObjectOfType<FPSCounter>();
		UnityEngine.UI.Text component = fPSCounter.GetComponent<UnityEngine.UI.Text>();
		component.enabled = !component.enabled;
	}

	public void ToggleLookMode()
	{
		// The rotation is reset to identity just before gyro look is switched on.
		if (!TouchControls.Instance.useGyroLook)
		{
			TouchControls.Instance.transform.localRotation = Quaternion.identity;
		}
		TouchControls.Instance.useGyroLook = !TouchControls.Instance.useGyroLook;
	}
}
