/*
 * Start turns on red-alert lighting, spawns a siren and sets Ending mode with the nuke primed.
 * OnNuke restarts the scene and reports completion, then runs the countdown. After it, the
 * coroutine sets the screen, plays the detonation at the screen and parents the effect prefab
 * here. CleanUp destroys the effect and siren.
 */
using System.Collections;
using UnityEngine;

public class NukeEnding : BaseEnding
{
	public GameObject airRaidSirenPrefab;
	public AudioClip detonationSound;
	public GameObject fxPrefab;
	GameObject fx;
	GameObject airRaidSiren;
	bool isNuking;

	public void Start()
	{
		SceneLighting.StartRedAlert(1f);
		airRaidSiren = Instantiate(airRaidSirenPrefab);

		var game = Game.instance;
		game.state.Mode = Game.Mode.Ending;
		game.state.isNukePrimed = true;
	}

    public void OnNuke()
    {
        isNuking = true;
        StartCoroutine(DoNuke());
    }

	private IEnumerator DoNuke()
	{
        Music.PlayNukeEnd();

        Game game = Game.instance;
        game.RestartScene();
        game.OnEndingFinished();

        yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());
		game.screenWidget.SetScreenEndingState(Ending.Nuke);

		AudioSource.PlayClipAtPoint(detonationSound, game.screenWidget.transform.position);
		
		fx = Instantiate(fxPrefab);
		fx.transform.SetParent(transform, true);
	}

	public override bool AllowUse(UseContext useContext)
	{
		// Once nuking starts every use is refused; before that only the big red button and the
		// reset switch are allowed.
		return !isNuking && (useContext.target is BigRedButton || useContext.target is ResetSwitch);
	}

	public override void CleanUp()
	{
		Destroy(fx);
		Destroy(airRaidSiren);
		Destroy(gameObject);
	}
}
