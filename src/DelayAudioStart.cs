/*
 * Stops an AudioSource from starting by itself and plays it after a random wait between Delay and
 * Delay + Randomness seconds.
 */
using System;
using System.Collections;
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class DelayAudioStart : MonoBehaviour
{
	[SerializeField]
	private float Delay;

	[SerializeField]
	private float Randomness;

	private AudioSource audioSource;

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		audioSource.playOnAwake = false;
		audioSource.Stop();
		StartCoroutine(OnStartAudio());
	}

	private IEnumerator OnStartAudio()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(Delay, Delay + Randomness));
		// A RandomLoopingAudioSource on the same object is started instead of the plain source
		// when present.
		if (GetComponent<RandomLoopingAudioSource>())
		{
			GetComponent<RandomLoopingAudioSource>().Play();
		}
		else
		{
			audioSource.Play();
		}
	}
}
