/*
 * Runs an ending in which most of the room goes dark once a button is pressed, leaving only a
 * chosen set of renderers visible. Start smashes the screen, reveals the button widget and
 * silences the child audio sources. A coroutine then records which renderers must stay visible and
 * pauses every RandomBlink. OnButtonPressed plays the audio, hides the Static root, and disables
 * every enabled Text under the button widget's grandparent and every enabled renderer not on the
 * keep list, recording each one. CleanUp re-enables what was recorded, shows Static again and
 * destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IlluminatiEnding : BaseEnding
{
	[SerializeField] GameObject skyStripes;
	[SerializeField] Renderer[] renderables;
	[SerializeField] Light light;

	List<Renderer> cachedRenderers = new List<Renderer>();
	List<Text> cachedText = new List<Text>();

    Renderer resetSwitchRenderer;

    GameObject staticObjectsRoot;
    AudioSource[] audioSources;

    /// <summary>
    /// Renderers exempt from hiding: the reset switch, the serialized renderables and the
    /// crosshair. It is searched with List.Contains, so each check scans the whole list.
    /// </summary>
    List<Renderer> enabledRenderers = new List<Renderer>();
	RandomBlink[] blinkingLights;

	public void Start()
	{
        // cache these guys because we disable them along with the rest of the scene
        resetSwitchRenderer = FindObjectOfType<ResetSwitch>().GetComponentInChildren<Renderer>();
        enabledRenderers.Add(resetSwitchRenderer);

        staticObjectsRoot = GameObject.Find("Static");
        audioSources = GetComponentsInChildren<AudioSource>();

        Game game = Game.instance;
        game.screenWidget.Smash();
        game.illuminatiButtonWidget.Reveal();

        game.SetRoomFxActive(false);

        foreach (AudioSource audioSource in audioSources)
        {
            audioSource.Stop();
            // Stopping the sources and clearing play-on-awake keeps them silent until
            // OnButtonPressed calls Play.
            audioSource.playOnAwake = false;
        }

        StartCoroutine(FindRenderers());
	}

    System.Collections.IEnumerator FindRenderers()
    {
        // cache the renderers and text used in this sequence
        // because we disable them all while this is active
        enabledRenderers.AddRange(renderables);
        var crosshair = FindObjectOfType<Crosshair3D>();
        enabledRenderers.Add(crosshair.gameObject.GetComponent<Renderer>());

        // allow other scripts to initialize
        yield return new WaitForFixedUpdate();

        // Collected only after the wait, so if CleanUp runs before this point blinkingLights is
        // still null, which its null check handles.
        blinkingLights = FindObjectsOfType<RandomBlink>();
        foreach (var light in blinkingLights)
        {
            light.enabled = false;
        }
    }

    public override bool AllowUse(UseContext useContext)
	{
        return useContext.target is IlluminatiButton;
	}

	public override void CleanUp()
	{
        staticObjectsRoot.gameObject.SetActive(true);

		foreach (var renderer in cachedRenderers)
		{
			renderer.enabled = true;
		}

		foreach (var text in cachedText)
		{
			text.enabled = true;
		}

		if (blinkingLights != null)
		{
			foreach (var light in blinkingLights)
			{
				light.enabled = true;
			}
		}

		Destroy(gameObject);
	}

    public void OnButtonPressed()
    {
        foreach (AudioSource audioSource in audioSources)
        {
            audioSource.Play();
        }

        Game g = Game.instance;
        g.OnEndingFinished();

        SceneLighting.StopStrobe();
        SceneLighting.StartOverheadLighting(0.5f, 0f);

        // Looks Static up again instead of using the reference found in Start.
        staticObjectsRoot = GameObject.Find("Static");
        staticObjectsRoot.gameObject.SetActive(false);

        GameObject parent = g.illuminatiButtonWidget.transform.parent.parent.gameObject;
        Text[] text = parent.GetComponentsInChildren<Text>(true);

        foreach (Text tx in text)
        {
            // Only text that is enabled now is recorded, so CleanUp never turns on text that was
            // already hidden.
            if (tx.enabled)
            {
                tx.enabled = false;
                cachedText.Add(tx);
            }
        }

        Renderer[] r = GameObject.FindObjectsOfType<Renderer>();
        TurnOffAndCacheRenderers(r);

        light.enabled = true;
    }

    void TurnOffAndCacheRenderers(Renderer[] renderers)
    {
        foreach (Renderer renderer in renderers)
        {
            // Renderers that were already off are skipped and not recorded, so CleanUp leaves them
            // off.
            if (renderer.enabled && !enabledRenderers.Contains(renderer))
            {
                renderer.enabled = false;
                cachedRenderers.Add(renderer);
            }
        }
    }
}
