/*
 * Tweens a child renderer's shared material from black to grey over 2 s, then darker after 3 s.
 */
using DG.Tweening;
using UnityEngine;
public class FutureFX : MonoBehaviour
{
	private Material materialRef;

	private void Start()
	{
		materialRef = base.GetComponentInChildren<Renderer>().sharedMaterial;
		materialRef.color = Color.black;
		materialRef.DOColor(new Color(0.55f, 0.55f, 0.55f), 2f);
		materialRef.DOColor(new Color(0.25f, 0.25f, 0.25f), 2f).SetDelay(3f);
	}
}
