using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types text into its Text a character at a time while enabled, after what the Text already
/// holds. Text set in the scene is typed when the crawler is first enabled.
/// </summary>
public class TextCrawler : MonoBehaviour
{
	[SerializeField] private Text text;
	[SerializeField] private float defaultCrawlTime = 1f;

	private string prefix = string.Empty;
	private string crawl = string.Empty;
	private float crawlTime;
	private float elapsed;

	public bool IsComplete { get; private set; }

	public event Action OnCrawlComplete;

	void Awake()
	{
		if (text == null)
			text = GetComponent<Text>();
		crawl = text.text ?? string.Empty;
		crawlTime = defaultCrawlTime;
		text.text = string.Empty;
		IsComplete = crawl.Length == 0;
	}

	/// <summary>
	/// Types text after what the Text holds now, over crawlTime seconds.
	/// </summary>
	public void CrawlText(string newText, float newCrawlTime)
	{
		prefix = text.text ?? string.Empty;
		crawl = newText ?? string.Empty;
		crawlTime = newCrawlTime;
		elapsed = 0;
		IsComplete = false;
	}

	void Update()
	{
		if (IsComplete)
			return;

		elapsed += Time.deltaTime;
		int shown = crawlTime <= 0 ? crawl.Length : Mathf.Min(crawl.Length, (int)(crawl.Length * elapsed / crawlTime));
		text.text = prefix + crawl.Substring(0, shown);
		if (shown == crawl.Length)
			Complete();
	}

	public void ForceComplete()
	{
		if (IsComplete)
			return;
		text.text = prefix + crawl;
		Complete();
	}

	private void Complete()
	{
		IsComplete = true;
		if (OnCrawlComplete != null) OnCrawlComplete();
	}
}
