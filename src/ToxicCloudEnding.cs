/*
 * Runs the toxic cloud ending as one coroutine. It restarts the scene, reports the ending finished
 * and waits for the countdown animation. Then it tints the fog, sets the screen state, starts a
 * looping gas-leak sound and tweens the diffuse lighting override over PoisonLerpDuration. Four
 * coughing prefabs are spawned on timers. Every spawned sound object is pushed onto the sfx stack
 * so that CleanUp can destroy all of them before destroying itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;

public class ToxicCloudEnding : BaseEnding {

	[SerializeField] AudioClip gasLeakLoop;
	[SerializeField] Color DiffuseOverrideColor;
	[SerializeField] float DiffuseOverrideTargetAmount;
	[SerializeField] GameObject randomCoughPrefab;
	[SerializeField] float PoisonLerpDuration = 10.0f;
	
	/// <summary>
	/// Owns every object this ending creates. CleanUp empties it.
	/// </summary>
	readonly Stack<GameObject> sfx = new Stack<GameObject>();
	#region Initialization
	void Start() {
		StartCoroutine(ToxicCloud());
	}	
	
	IEnumerator ToxicCloud() {
		Game game = Game.instance;
		game.RestartScene();
		game.OnEndingFinished();
		yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());
		SceneLighting.TweenFog(4.0f, new Color32(70, 98, 39, 1), 0.4f);
		game.screenWidget.SetScreenEndingState(Ending.ToxicCloud);

		CreateGasLeakLoop();
		SceneLighting.TweenDiffuseOverride(PoisonLerpDuration, DiffuseOverrideColor, DiffuseOverrideTargetAmount);

		// Invoked by name at 0.5, 3, 6 and 7 seconds after this point, each adding one cough.
		Invoke("AddCoughingSound", 0.5f);
		Invoke("AddCoughingSound", 3.0f);
		Invoke("AddCoughingSound", 6.0f);
		Invoke("AddCoughingSound", 7.0f);

		yield return new WaitForSeconds(PoisonLerpDuration);
	}

	void CreateGasLeakLoop() {
		GameObject newGO = new GameObject();
		newGO.name = "GasLeakLoop";
		sfx.Push(newGO);
		Vector3 loc = Camera.main.transform.position;
		// The source sits 5 units along -x from the camera. That distance is also its maxDistance,
		// and with a spatial blend of 1 it is heard fully as a 3D sound.
		newGO.transform.position = loc + new Vector3(-5, 0, 0);

		AudioSource audioSource = newGO.AddComponent<AudioSource>();
		audioSource.clip = gasLeakLoop;
		audioSource.loop = true;
		audioSource.volume = 0;
		audioSource.spatialBlend = 1.0f;
		audioSource.minDistance = 1.0f;
		audioSource.maxDistance = 5.0f;
		audioSource.Play();
		// Volume starts at 0 and is tweened to 1 over half a second, so the loop fades in instead
		// of popping.
		DOTween.To(x => audioSource.volume = x, 0, 1, 0.5f);
    }

	void AddCoughingSound() {
		GameObject cough = Instantiate(randomCoughPrefab);
        sfx.Push(cough);
    }

	#endregion Initialization

	#region IPickupable interface methods
	public override void CleanUp() {
		while (sfx.Count > 0) {
			Destroy(sfx.Pop());
		}
		Destroy(gameObject);
	}
    #endregion
}
