/*
 * Switches the camera to the black-hole skybox, resets the scene and reports the ending finished.
 * After the countdown it plays the spawn sound, tweens in a colour LUT and fades the lights to
 * black. When the fade completes, its callback hides room effects and scene objects, darkens the
 * room, fades back in and reveals the effects. CleanUp undoes the skybox and the scene hiding.
 */
using UnityEngine;
using System.Collections;

public class BlackHoleEnding : BaseEnding
{
	[SerializeField]
	private GameObject fxRoot = null;

	[SerializeField]
	private AudioSource spawnSound = null;

	[SerializeField]
	private Material skyboxMaterial = null;

	[SerializeField]
	private Texture3D colorCorrectionLUT = null;

	private SceneObjectToggler sceneObjectToggler;

	private void Awake()
	{
		// Kept hidden until the fade-out callback enables it.
		fxRoot.SetActive(false);
	}

	public IEnumerator Start()
	{
		sceneObjectToggler = FindObjectOfType<SceneObjectToggler>();
		Camera.main.clearFlags = CameraClearFlags.Skybox;
		RenderSettings.skybox = skyboxMaterial;

		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();

		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());

		game.screenWidget.SetScreenEndingState(Ending.BlackHole);

		spawnSound.Play();

		ColorCorrection.SetLUT(colorCorrectionLUT, 3f, 0f);

		SceneLighting.FadeOut(0.5f, Color.black, 0.6f, delegate {
			game.SetRoomFxActive(false);
			sceneObjectToggler.HideScene();
			SceneLighting.StartDarkRoom();
			SceneLighting.TweenDiffuseOverride(0f, Color.black, 0.85f);

			SceneLighting.FadeIn(1.5f);

			fxRoot.SetActive(true);
		});

		yield return new WaitForSeconds(2f);
	}

	public override void CleanUp()
	{
		sceneObjectToggler.RestoreScene();
		Camera.main.clearFlags = CameraClearFlags.SolidColor;
		RenderSettings.skybox = null;
		Destroy(gameObject);
	}
}
