/*
 * Animation events play card sounds through one child AudioSource: a fixed clip for hiding cards,
 * and show-card clips taken in turn.
 */
using UnityEngine;

public class CountDownAnimEvents : MonoBehaviour {
	
	public AudioClip[] showCardSounds;
	public AudioClip hideCardsSound;
	
	private AudioSource audioSource;
	private int idxCounter;

	public void Awake(){
		audioSource = GetComponentInChildren<AudioSource>();
	}

	public void AnimEvent_HideCards(){
		
		audioSource.clip = hideCardsSound;
		audioSource.Play();
		
	}
	
	public void AnimEvent_ShowCard(){

		audioSource.clip = showCardSounds[idxCounter];
		audioSource.Play();
		
		// Wraps to the first clip, so with three clips the order is 0, 1, 2, 0.
		idxCounter = (idxCounter+1) % showCardSounds.Length;
		
	}

}
