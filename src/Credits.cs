/*
 * One credits entry with optional timing overrides and an icon it can fade.
 */
using DG.Tweening;
using System;
using UnityEngine;

[Serializable]
public class Credits
{
	public string Name;

	public string Title;

	public SpriteRenderer Icon;

	public float StayTimeOverride;

	public float TransitionTimeOverride;

	public void FadeIconTo(float alpha, float fadeTime)
	{
		Icon.enabled = true;
		// The start alpha is the target's inverse: fading to 1 begins clear, and fading to 0
		// begins opaque.
		Icon.color = new Color(1f, 1f, 1f, 1f - alpha);
		Color endValue = new Color(1f, 1f, 1f, alpha);
		Icon.DOColor(endValue, fadeTime).OnComplete(OnFadeComplete);
	}

	public void OnFadeComplete()
	{
		if (Icon.color.a < 1f)
		{
			Icon.enabled = false;
		}
	}
}
