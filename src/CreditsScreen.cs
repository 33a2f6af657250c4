/*
 * Plays the credits. A background fades in, then each entry's name and title fade in with its
 * icon, hold, and fade out. Afterwards a crawl scrolls upward at a fixed pace. Start hides the
 * text and every child sprite before running the coroutine. On scene restart the object destroys
 * itself.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : NukeObject
{
	[SerializeField]
	private Text NameField;

	[SerializeField]
	private Text NameFieldShadow;

	[SerializeField]
	private Text TitleField;

	[SerializeField]
	private Text TitleFieldShadow;

	[SerializeField]
	private SpriteRenderer backgroundSprite;

	[SerializeField]
	private Transform CrawlRoot;

	[SerializeField]
	private Transform CreditsFooterObject;

	[SerializeField]
	private float CrawlRate = 4f;

	public List<Credits> credits;

	private const float titleTransitionTime = 0.5f;

	private const float titleStayTime = 2.5f;

	private void Start()
	{
		// A zero fade time sets alpha directly, so the text is already invisible before the
		// sequence begins.
		FadeTextTo(0f, 0f);
		SpriteRenderer[] componentsInChildren = GetComponentsInChildren<SpriteRenderer>();
		SpriteRenderer[] array = componentsInChildren;
		foreach (SpriteRenderer spriteRenderer in array)
		{
			spriteRenderer.enabled = false;
		}
		StartCoroutine(DoCredits());
	}

	private IEnumerator DoCredits()
	{
		backgroundSprite.enabled = true;
		backgroundSprite.color = new Color(1f, 1f, 1f, 0f);
		backgroundSprite.DOColor(new Color(1f, 1f, 1f, 1f), 1f);
		yield return new WaitForSeconds(1f);
		NameField.enabled = true;
		NameFieldShadow.enabled = true;
		TitleField.enabled = true;
		TitleFieldShadow.enabled = true;
		int i = 0;
		while (i < credits.Count)
		{
			// Overrides count only when positive; zero keeps the 2.5 s stay and the 0.5 s
			// transition.
			float stayTime = titleStayTime;
			if (credits[i].StayTimeOverride > 0f)
			{
				stayTime = credits[i].StayTimeOverride;
			}
			float transitionTime = titleTransitionTime;
			if (credits[i].TransitionTimeOverride > 0f)
			{
				transitionTime = credits[i].TransitionTimeOverride;
			}
			SetName(credits[i].Name);
			SetTitle(credits[i].Title);
			FadeTextTo(1f, transitionTime);
			credits[i].FadeIconTo(1f, transitionTime);
			// With the defaults an entry fades in over 0.5 s, is fully shown for 2.5 s, and gets
			// 0.5 s to fade out: 3.5 s per entry.
			yield return new WaitForSeconds(stayTime + 0.5f);
			FadeTextTo(0f, transitionTime);
			credits[i].FadeIconTo(0f, transitionTime);
			yield return new WaitForSeconds(0.5f);
			i++;
		}
		CrawlRoot.transform.localPosition = Vector3.zero;
		// The crawl runs until the footer reaches world height 7. A footer at -3 gives a distance
		// of 10, and with CrawlRate 4 a 40 s linear move, so CrawlRate is seconds per unit.
		float crawlDistance = 7f - CreditsFooterObject.transform.position.y;
		float endPos = CrawlRoot.position.y + crawlDistance;
		float crawlTime = CrawlRate * crawlDistance;
		CrawlRoot.DOMoveY(endPos, crawlTime).SetEase(Ease.Linear);
	}

	private void SetName(string name)
	{
		NameField.text = name;
		NameFieldShadow.text = name;
	}

	private void SetTitle(string title)
	{
		TitleField.text = title;
		TitleFieldShadow.text = title;
	}

	private void FadeTextTo(float alpha, float fadeTime = 0.5f)
	{
		// The name fields reuse the title colors, so only alpha comes from the argument, and the
		// shadows keep their own RGB.
		Color color = TitleField.color;
		Color color2 = TitleFieldShadow.color;
		color.a = alpha;
		color2.a = alpha;
		if (fadeTime > 0f)
		{
			TitleField.DOColor(color, fadeTime);
			TitleFieldShadow.DOColor(color2, fadeTime);
			NameField.DOColor(color, fadeTime);
			NameFieldShadow.DOColor(color2, fadeTime);
		}
		else
		{
			TitleField.color = color;
			TitleFieldShadow.color = color2;
			NameField.color = color;
			NameFieldShadow.color = color2;
		}
	}

	public override bool OnRestartScene()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		return false;
	}

	public override bool CanUse(UseContext context)
	{
		return false;
	}

	public override void Use(UseContext context)
	{
	}
}
