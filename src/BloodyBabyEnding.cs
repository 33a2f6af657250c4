/*
 * Runs the interactive bloody-baby ending. Three hits on the big red button spawn the baby. Each
 * time the baby takes damage, the next wave of blobs spawns at the children of one wave root. The
 * baby can be hit again only once no blob in the current wave can take damage. The first hit
 * starts the music and a 60-second timer that drives the streak material and ends in failure.
 * Getting past the last wave stops that timer and runs the victory sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class BloodyBabyEnding : BaseEnding
{
	/// <summary>
	/// Seconds from the first baby hit until GameOverTimer forces failure; it is also the divisor
	/// for the streak's _TransitionLerp.
	/// </summary>
	const float gameOverTime = 60f;

	[SerializeField]
	private Texture3D colorCorrectionLUT = null;

	const int numberOfButtonHitsBeforeBaby = 3;

	[SerializeField]
	private GameObject babyPrefab = null;

	[SerializeField]
	private Transform babySpawnPoint = null;

	[SerializeField]
	private GameObject blobPrefab = null;

	[SerializeField]
	private AudioClip babyDeathClip = null;

	[SerializeField]
	private Renderer timerStreak = null;

	[SerializeField]
	private Light light = null;

	[SerializeField]
	private AudioClip[] buttonHitClips = null;

	[SerializeField]
	private AudioClip fullGameMusic = null;

	[System.Serializable]
	private class WaveData
	{
		public List<Transform> spawnLocations = new List<Transform>();
	}

	[SerializeField]
	private Transform[] waveRoots = null;

	/// <summary>
	/// Filled in Start with one entry per wave root, holding that root's direct children as spawn
	/// points.
	/// </summary>
	private List<WaveData> waveData = new List<WaveData>();

	private int buttonHitCount = 0;
	private List<BloodyBlob> currentWaveObjects = new List<BloodyBlob>();
	/// <summary>
	/// Counts baby hits: hit N (1-based) spawns waveData[N-1], and going past waveData.Count means
	/// victory.
	/// </summary>
	private int currentWave = 0;
	private BigRedButton bigRedButton;
	private Animator babyAnimator;

	private Material streakMaterial;

	private LightmapInterpolationManager lmiManager;

	private float startTime;

	public void Start()
	{
		bigRedButton = FindObjectOfType<BigRedButton>();

		lmiManager = FindObjectOfType<LightmapInterpolationManager>();

		// Hide the passport
		var passport = FindObjectOfType<Passport>();
		if (passport != null)
			passport.Hide();

		Game game = Game.instance;
		game.RestartScene();

		// A separate material copy is assigned so the lerp value can be driven here; OnDisable
		// destroys it.
		streakMaterial = new Material(timerStreak.material);
		timerStreak.material = streakMaterial;

		streakMaterial.SetFloat("_TransitionLerp", 0f);

		ColorCorrection.SetLUT(colorCorrectionLUT, 2f, 0f, DG.Tweening.Ease.InCirc);

		for (int i = 0; i < waveRoots.Length; ++i) {
			waveData.Add(new WaveData());

			foreach (Transform child in waveRoots[i]) {
				waveData[i].spawnLocations.Add(child);
			}
		}
	}

	void Update() {
		light.intensity = Mathf.Clamp(lmiManager.GlobalLightIntensity, 0.25f, 1f);
	}

	void OnDisable() {
		Destroy(streakMaterial);
	}

	// Can use the baby, the blob, or the button.
	public override bool AllowUse(UseContext useContext)
	{
		return useContext.target is BloodyBaby || 
			useContext.target is BloodyBlob || 
			useContext.target is BigRedButton;
	}

	public override void CleanUp()
	{
		Destroy(gameObject);
	}

	public bool CanHitButton() {
		return buttonHitCount < numberOfButtonHitsBeforeBaby;
	}

	public AudioClip GetHitButtonClip() {
		// Uses the clip for the current hit count and falls back to the last clip once the count
		// runs past the array; with 2 clips and a count of 3, index 1 plays.
		return buttonHitCount < buttonHitClips.Length ? buttonHitClips[buttonHitCount] : buttonHitClips[buttonHitClips.Length - 1];
	}

	public void HitButton() {
		buttonHitCount++;

		// Only the exact third hit spawns the baby; CanHitButton returns false from then on, while
		// the crack level still updates on every call.
		if (buttonHitCount == numberOfButtonHitsBeforeBaby) {
			// spawn the baby
			GameObject baby = (GameObject)Instantiate(babyPrefab, babySpawnPoint.transform.position, babySpawnPoint.transform.rotation);
			baby.transform.parent = babySpawnPoint;
			baby.transform.localPosition = Vector3.zero;

			babyAnimator = baby.GetComponentInChildren<Animator>();

			baby.transform.localScale = Vector3.zero;
			baby.transform.DOScale(1f, 0.5f).SetEase(DG.Tweening.Ease.OutBack);
		}

		bigRedButton.SetCrackLevel(buttonHitCount);
	}

	public bool CanHitBaby() {
		// Returns true when the list is empty, as before the first wave.
		foreach (BloodyBlob blob in currentWaveObjects) {
			if (blob.CanTakeDamage())
				return false;
		}

		return true;
	}

	public void HandleBabyTookDamage() {
		if (currentWave == 0) {
			// First wave? Voodoo doll hit, start the game stuff
			Music.PlayTrack(fullGameMusic);

			StartCoroutine(GameOverTimer());
		}

		currentWave++;

		// With 3 wave roots, hits 1–3 each spawn a wave, and the 4th hit (currentWave 4) triggers
		// victory.
		if (currentWave > waveData.Count) {
			// Have we gone over how many waves we have?
			StopAllCoroutines();

			babyAnimator.SetTrigger("Defeated");

			// We won!
			StartCoroutine(VictorySequence());

			Game.instance.hammerWidget.PutDown(-1f);
			return;
		} else {
			babyAnimator.SetTrigger("Hurt");
		}

		// Grab the data for this wave, and spawn some blobs
		WaveData data = waveData[currentWave - 1];
		// Dropping the previous wave's references means CanHitBaby checks only the new blobs.
		currentWaveObjects.Clear();

		foreach (Transform t in data.spawnLocations) {
			GameObject blob = (GameObject)Instantiate(blobPrefab, t.position, Quaternion.identity);
			blob.transform.parent = t;

			blob.transform.localEulerAngles = new Vector3(0f, Random.Range(0f, 360f), 0f);

			currentWaveObjects.Add(blob.GetComponentInChildren<BloodyBlob>());
		}
	}

	private IEnumerator VictorySequence()
	{
		BloodyBaby baby = GetComponentInChildren<BloodyBaby>();
		var bgmAudioSource = Game.instance.GetComponent<AudioSource>();
		bgmAudioSource.clip = babyDeathClip;
		bgmAudioSource.Play();

		Game.instance.ShakeCamera(7f, 0.05f);

		// Flash relentlessly
		for (int i = 0; i < 7f; ++i) {
			DOTween.To(() => {
				return baby.HitFlashOpacity;
			}, x => {
				baby.HitFlashOpacity = x;
			}, 1f, 0.25f).SetEase(DG.Tweening.Ease.OutBounce).OnComplete(delegate {
				DOTween.To(() => {
					return baby.HitFlashOpacity;
				}, x => {
					baby.HitFlashOpacity = x;
				}, 0f, 0.15f).SetEase(DG.Tweening.Ease.Linear);
			});

			yield return new WaitForSeconds(1f);
		}

		SceneLighting.StopRedAlert();
		SceneLighting.StartDarkRoom(0.5f);
		SceneLighting.TweenFog(0.5f, new Color32(16, 25, 30, 1), 0.4f);

		babyAnimator.SetTrigger("Dead");

		Game.instance.screenWidget.SetScreenEndingState(Ending.BloodyBaby);

		Music.PlayBloodyBabyEnd();

		Game game = Game.instance;
		game.OnEndingFinished();
	}

	private IEnumerator GameOverTimer()
	{
		startTime = Time.time;

		while (true) {
			yield return new WaitForEndOfFrame();

			// The check comes before the streak update, so the last lerp written stays just under
			// 1.
			if (Time.time - startTime >= gameOverTime) {
				Debug.Log("Time's up, Game Over!");
				break;
			}

			streakMaterial.SetFloat("_TransitionLerp", (Time.time - startTime) / gameOverTime);
		}

		Game game = Game.instance;
		game.hammerWidget.PutDown(0f);
		game.state.Mode = Game.Mode.EndingFailed;

		var resetSwitch = FindObjectOfType<ResetSwitch>();
		resetSwitch.Use(null);
	}
}
