/*
 * Sets a material's _TransitionLerp to 0 on Awake, then from Start tweens it to 1 over bleedTime
 * seconds after bleedDelay seconds.
 */
using DG.Tweening;
using UnityEngine;
public class Bloodstreaks : MonoBehaviour
{
	[SerializeField]
	private Material bloodstreakMaterial;

	[SerializeField]
	private float bleedTime = 5f;

	[SerializeField]
	private float bleedDelay = 3f;

	private void Awake()
	{
		bloodstreakMaterial.SetFloat("_TransitionLerp", 0f);
	}

	private void Start()
	{
		bloodstreakMaterial.DOFloat(1f, "_TransitionLerp", bleedTime).SetEase(Ease.InOutCubic).SetDelay<Tweener>(bleedDelay);
	}
}
