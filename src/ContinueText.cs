/*
 * Chains text crawlers so each one is enabled when the previous one finishes. The first crawlers,
 * up to the number of meshes, are each paired with a mesh that appears when that crawl completes.
 * Start disables every crawler and wires the events, so BeginText must come after it.
 * ForceComplete asks every crawler to finish.
 */
using System;
using UnityEngine;

public class ContinueText : MonoBehaviour
{
    [SerializeField] TextCrawler[] textCrawlers;
    [SerializeField] GameObject[] meshes;

    public System.Action OnComplete;
    
    public bool IsComplete { get; private set; }

    void Start()
    {
        var meshIdx = 0;
        for (var i = 0; i < textCrawlers.Length; i++)
        {
            var crawler = textCrawlers[i];
            crawler.enabled = false;
            if (i != 0)
            {
                var prev = textCrawlers[i - 1];
                // The lambda captures the loop-local crawler, so each handler enables the correct
                // next crawler.
                prev.OnCrawlComplete += () =>
                {
                    crawler.enabled = true;
                };
            }

            // Extra meshes are ignored, and crawlers past the mesh count get no mesh.
            if (meshIdx < meshes.Length)
            {
                var mesh = meshes[meshIdx++];
                mesh.SetActive(false);

                crawler.OnCrawlComplete += () =>
                {
                    mesh.SetActive(true);      
                };
            }
        }
    }

    public void BeginText() {
        textCrawlers[0].enabled = true;
    }

    public void ForceComplete() {
        foreach (var crawler in textCrawlers) {
            crawler.ForceComplete();
        }
    }
}
