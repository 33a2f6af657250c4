// Stand-in for Unity Standard Assets' Utility.FPSCounter (the asset package is not here): counts frames over
// half-second periods of unscaled time and writes "NN FPS" into the Text beside it.
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandardAssets.Utility
{
	[RequireComponent(typeof(Text))]
	public class FPSCounter : MonoBehaviour
	{
		const float fpsMeasurePeriod = 0.5f;
		int frames;
		float periodEnd;
		Text text;

		void Start()
		{
			periodEnd = Time.unscaledTime + fpsMeasurePeriod;
			text = GetComponent<Text>();
		}

		void Update()
		{
			frames++;
			if (Time.unscaledTime < periodEnd) return;
			int fps = Mathf.RoundToInt(frames / fpsMeasurePeriod);
			frames = 0;
			periodEnd += fpsMeasurePeriod;
			if (text != null) text.text = fps + " FPS";
		}
	}
}
