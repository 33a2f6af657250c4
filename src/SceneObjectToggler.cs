/*
 * Objects and renderers each have their own hide and restore pair. Each hide call records what it
 * switched off in a list, and the matching restore call turns those back on and then empties the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hides the room for endings that replace it, and puts back exactly what it hid.
/// </summary>
public class SceneObjectToggler : MonoBehaviour
{
	[SerializeField] private GameObject[] sceneObjects = new GameObject[0];
	[SerializeField] private Renderer[] happyDemonRenderers = new Renderer[0];

	private readonly List<GameObject> hiddenObjects = new List<GameObject>();
	private readonly List<Renderer> hiddenRenderers = new List<Renderer>();

	public void HideScene()
	{
		foreach (var obj in sceneObjects)
		{
			if (obj != null && obj.activeSelf)
			{
				obj.SetActive(false);
				// Only objects that were active are recorded. An object already hidden stays
				// hidden after RestoreScene, and a second HideScene before a restore adds no
				// duplicates.
				hiddenObjects.Add(obj);
			}
		}
	}

	public void RestoreScene()
	{
		foreach (var obj in hiddenObjects)
		{
			if (obj != null)
				obj.SetActive(true);
		}
		hiddenObjects.Clear();
	}

	public void HideHappyDemonRenderers()
	{
		foreach (var r in happyDemonRenderers)
		{
			if (r != null && r.enabled)
			{
				r.enabled = false;
				hiddenRenderers.Add(r);
			}
		}
	}

	public void RestoreHappyDemonRenderers()
	{
		foreach (var r in hiddenRenderers)
		{
			if (r != null)
				r.enabled = true;
		}
		hiddenRenderers.Clear();
	}
}
