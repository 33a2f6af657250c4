using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen black image over the view, faded away when the game starts.
/// </summary>
public class ScreenFader : MonoBehaviour
{
	[SerializeField] private Image fadeImage;
	[SerializeField] private float fadeInTime = 1f;

	public void FadeIn()
	{
		this.DOKill();
		fadeImage.gameObject.SetActive(true);
		SetAlpha(1);
		DOTween.To(() => fadeImage.color.a, SetAlpha, 0f, fadeInTime)
			.SetTarget(this)
			.OnComplete(() => fadeImage.gameObject.SetActive(false));
	}

	private void SetAlpha(float alpha)
	{
		var c = fadeImage.color;
		c.a = alpha;
		fadeImage.color = c;
	}
}
