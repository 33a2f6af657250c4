/*
 * Repeatedly plays a random clip as a one-shot from a random point within radius of where it
 * started, with random pitch and volume, and waits a random interval between plays. Start fixes up
 * the interval bounds and begins the loop if playOnAwake is set.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RandomSoundFXEmitter : MonoBehaviour
{
    [SerializeField]
    float frequencyMin;
    [SerializeField]
    float frequencyMax;

    [SerializeField]
    float radius = 0.0f;

    [SerializeField]
    AudioClip[] audioClips;

    AudioSource audioSource;
    Vector3 startPosition;

    [SerializeField]
    float pitchMin = 1f;
    [SerializeField]
    float pitchMax = 1f;

    [SerializeField]
    float volumeMin = 1f;
    [SerializeField]
    float volumeMax = 1f;

    [SerializeField]
    bool playOnAwake = true;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = false;

        startPosition = transform.position;

        if (frequencyMin == 0)
        {
            // A zero minimum means the wait never drops below one play of the source clip.
            frequencyMin = audioSource.clip.length;
        }

        if (frequencyMax < frequencyMin)
        {
            // An inverted range collapses to the maximum: min 0 with a 2 s clip becomes 2, then
            // max 1 pulls it to 1, so every wait is 1 s.
            frequencyMin = frequencyMax;
        }

        if (playOnAwake)
        {
            StartCoroutine(PlaySoundEffect());
        }
    }

    IEnumerator PlaySoundEffect()
    {
        while (true)
        {
            // acting as bounds for spawned effect location
            transform.position = startPosition + ((Vector3)UnityEngine.Random.insideUnitSphere * radius);

            // change source pitch
            audioSource.pitch = UnityEngine.Random.Range(pitchMin, pitchMax);
            // playOneShot allows us to change the volume
            if (gameObject.activeInHierarchy)
            {
                AudioClip clip;
                // With no clip list, the source's own clip is played.
                if (audioClips == null || audioClips.Length == 0) {
                    clip = audioSource.clip;
                }
                else {
                    clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
                }
                audioSource.PlayOneShot(clip, UnityEngine.Random.Range(volumeMin, volumeMax));
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(frequencyMin, frequencyMax));
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        // The sphere follows the current position, which moves between plays at runtime.
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
