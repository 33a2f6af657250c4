/*
 * Replays its AudioSource clip in a coroutine loop, waiting the clip length plus a random gap each
 * time; a 3 s clip with a 1 to 2 s range restarts every 4 to 5 s.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class RandomLoopingAudioSource : MonoBehaviour
{
    [SerializeField]
    private float minRandomness;
    [SerializeField]
    private float maxRandomness;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.loop = false;

        if (audioSource.playOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        StartCoroutine(OnStartAudio());
    }

    public IEnumerator OnStartAudio()
    {
        while (true)
        {
            var nextPlay = audioSource.clip.length + UnityEngine.Random.Range(this.minRandomness, this.maxRandomness);
            yield return new WaitForSeconds(nextPlay);
            audioSource.Play();
        }
    }

    public void Stop(bool immediately = false)
    {
        if (immediately) audioSource.Stop();
        // Without immediately, the clip that is playing finishes but is not repeated.
        StopAllCoroutines();
    }
}
