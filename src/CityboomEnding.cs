/*
 * Runs a bomb-dropping minigame on the room screen, hiding the normal screen controller until
 * CleanUp. The first screen click spawns the airplane; later clicks drop a bomb from its position
 * while bombs remain, each bomb getting the next explosion clip. Reload refills the supply. Win
 * and Lose both end play, and Win also flies the plane off and reports the ending finished.
 */
using UnityEngine;
using DG.Tweening;

public class CityboomEnding : BaseEnding
{
	[SerializeField]
	private GameObject[] bombIcons = null;
	[SerializeField]
	private GameObject bombPrefab = null;
	[SerializeField]
	private GameObject airplanePrefab = null;
	[SerializeField]
	private Canvas screenCanvas = null;
	[SerializeField]
	private GameObject startScreen = null;
	[SerializeField]
	private GameObject loseScreen = null;
	[SerializeField]
	private GameObject winScreen = null;
	[SerializeField]
	private RectTransform planeStartPosition = null;
	[SerializeField]
	private GameObject buildingsRoot = null;
	[SerializeField]
	private AudioClip[] bombExplosionClips = null;

	private RectTransform airplaneTransform;
	private ScreenController screenController;
	private int reloadCount = 0;
	private int explosionIndex = 0;
	/// <summary>
	/// Starts at 4; Reload then alternates between 3 and 4.
	/// </summary>
	private int bombsLeft = 4;

	public bool IsPlaying { get; private set; }
	/// <summary>
	/// Starts true in Start; Win grants the achievement only if it is still true.
	/// </summary>
	public bool AllBombsAccurate { get; set; }

	private void Start()
	{
		IsPlaying = true;
		AllBombsAccurate = true;

		screenController = FindObjectOfType<ScreenController>();
		screenController.gameObject.SetActive(false);

		Game game = Game.instance;
		game.state.Mode = Game.Mode.Ending;
		game.RestartScene();
	}

	public override bool AllowUse(UseContext useContext)
	{
		return (useContext.target is CityboomScreen) || (useContext.target is ResetSwitch);
	}

	public override void CleanUp()
	{
		screenController.gameObject.SetActive(true);
		Destroy(gameObject);
	}

	public void OnScreenClick()
	{
		// With no plane yet, this is the first click: it starts play instead of dropping a bomb.
		if (airplaneTransform == null) {
			startScreen.SetActive(false);
			GameObject cBomb = Instantiate(airplanePrefab);
			airplaneTransform = (RectTransform)cBomb.transform;
			airplaneTransform.SetParent(screenCanvas.transform);
			airplaneTransform.anchoredPosition3D = planeStartPosition.anchoredPosition3D;
			airplaneTransform.localScale = Vector3.one;
			airplaneTransform.localRotation = Quaternion.identity;
			UpdateBombIcons();
		} else {
			if (bombsLeft > 0) {
				GameObject cBomb = Instantiate(bombPrefab);
				cBomb.transform.SetParent(screenCanvas.transform);
				// explosionIndex advances with each bomb and resets on Reload, so a supply of 4
				// bombs uses clips 0 to 3.
				cBomb.GetComponent<CityboomBomb>().explosionClip = bombExplosionClips[explosionIndex];
				explosionIndex++;
				RectTransform transform = (RectTransform)cBomb.transform;
				transform.localScale = Vector3.one;
				transform.localRotation = Quaternion.identity;
				transform.anchoredPosition3D = airplaneTransform.anchoredPosition3D;
				bombsLeft--;
				UpdateBombIcons();
			}
		}
	}

	public void Reload()
	{
		explosionIndex = 0;
		reloadCount++;
		// The first reload (count 1) gives 3 bombs, the second gives 4, the third gives 3, and so
		// on.
		bombsLeft = (reloadCount % 2 == 0) ? 4 : 3;
		UpdateBombIcons();
	}

	private void UpdateBombIcons()
	{
		for (int i = 0; i < bombIcons.Length; i++) {
			// Icons below index bombsLeft stay visible; with 3 bombs, icons 0–2 show.
			bombIcons[i].SetActive(i < bombsLeft);
		}
	}

	public bool AreAllBuildingsDestroyed()
	{
		// Only direct children count. An inactive building is treated as destroyed, and an empty
		// root counts as all destroyed.
		foreach (Transform building in buildingsRoot.transform) {
			if (building.gameObject.activeSelf)
				return false;
		}
		return true;
	}

	public void Win()
	{
		IsPlaying = false;
		winScreen.gameObject.SetActive(true);
		bombsLeft = 0;
		UpdateBombIcons();

		if (AllBombsAccurate) {
			Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_RED_BARON); // the red baron!!
		}

		// Snaps the plane to a fixed start, then tweens its x to 45 over 3 seconds while keeping
		// y.
		airplaneTransform.anchoredPosition = new Vector2(-10f, 20.5f);
		DOTween.To(() => { return airplaneTransform.anchoredPosition.x; }, delegate(float x) {
			airplaneTransform.anchoredPosition = new Vector2(x, airplaneTransform.anchoredPosition.y);
		}, 45f, 3f);

		Game.instance.OnEndingFinished();
	}

	public void Lose()
	{
		IsPlaying = false;
		loseScreen.gameObject.SetActive(true);
		bombsLeft = 0;
		UpdateBombIcons();

		AudioSource.PlayClipAtPoint(bombExplosionClips[0], airplaneTransform.position);
		Destroy(airplaneTransform.gameObject);
	}
}
