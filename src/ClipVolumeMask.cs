/*
 * Feeds an axis-aligned box, given by its min and max corners, into the renderer's shared material
 * as six floats, and draws that box as a green wire cube in the editor.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ClipVolumeMask : MonoBehaviour
{
	public Vector3 min;

	public Vector3 max;

	private Material material;

	private Vector3 oldmin;

	private Vector3 oldmax;

	private void Update()
	{
		if (material == null)
		{
			material = GetComponent<Renderer>().sharedMaterial;
		}
		// Floats are written only when a corner changed since the last write; the old corners
		// start at zero, so a box left at zero is never sent.
		if (!(material == null) && (min != oldmin || max != oldmax))
		{
			material.SetFloat("_MinX", min.x);
			material.SetFloat("_MinY", min.y);
			material.SetFloat("_MinZ", min.z);
			material.SetFloat("_MaxX", max.x);
			material.SetFloat("_MaxY", max.y);
			material.SetFloat("_MaxZ", max.z);
			oldmin = min;
			oldmax = max;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Vector3 vector = (min + max) / 2f;
		Vector3 vector2 = max - min;
		Gizmos.DrawWireCube(vector, vector2);
	}
}
