/*
 * A hamster that plays a Run or Idle animation when started and, on Escape, plays its escape
 * animation, squeaks, then deactivates itself. Start must cache the child Animator and AudioSource
 * before Restart or Escape use them.
 */
using System;
using System.Collections;
using UnityEngine;

public class Hamster : MonoBehaviour
{
    [SerializeField]
    Behavior spawnBehavior;
    Animator animator;
    AudioSource audioSource;

    [SerializeField]
    AudioClip[] squeaks;

    public enum Behavior
    {
        Run,
        Idle
    }

    void Start()
    {
        audioSource = GetComponentInChildren<AudioSource>();
        animator = GetComponentInChildren<Animator>();
        Restart();
    }

    public void Restart()
    {
        gameObject.SetActive(true);
        if (spawnBehavior == Behavior.Run)
        {
            animator.SetTrigger("Run");
        }
        else
        {
            animator.SetTrigger("Idle");
        }
        
    }

    public void Escape()
    {
        animator.SetTrigger("Escape");
        StartCoroutine(Squeak(10));
        StartCoroutine(HideMe());
    }

    IEnumerator Squeak(int amount)
    {
        yield return new WaitForSeconds(1.5f);
        for (int i = 0; i < amount; i++)
        {
            // The int overload of Random.Range excludes its maximum, so the index stays within the
            // array.
            audioSource.clip = squeaks[UnityEngine.Random.Range(0, squeaks.Length)];
            audioSource.Play();
            yield return new WaitForSeconds(audioSource.clip.length);
        }
    }

    public void Run()
    {
        animator.SetTrigger("Run");
    }

    IEnumerator HideMe()
    {
        yield return new WaitForSeconds(3.5f);
        // Deactivating stops this object's coroutines, which cuts off any squeaks still queued.
        gameObject.SetActive(false);
    }
}
