using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The colour grading of the view: a blend from one LUT to another. Its tweens have this
/// component as their target, so DOPause/DOPlay on it pause and resume a blend.
/// </summary>
public class ColorCorrection : MonoBehaviour
{
	public static ColorCorrection _instance;

	[SerializeField] private Texture3D neutralLUT;

	private Texture3D previousLUT;

	/// <summary>
	/// The LUT shown, or being blended to.
	/// </summary>
	public Texture3D CurrentLUT { get; private set; }

	public Texture3D NeutralLUT
	{
		get { return neutralLUT; }
	}

	/// <summary>
	/// 0 shows the previous LUT, 1 shows CurrentLUT.
	/// </summary>
	public float BlendAmount { get; private set; }

	void Awake()
	{
		_instance = this;
		CurrentLUT = neutralLUT;
		previousLUT = neutralLUT;
		BlendAmount = 1;
	}

	/// <summary>
	/// Blends from what is shown now to lut (null: the neutral LUT) over duration seconds after
	/// delay, then calls callback. A blend still running is dropped.
	/// </summary>
	public static void SetLUT(Texture3D lut, float duration, float delay = 0, Ease ease = Ease.Linear, Action callback = null)
	{
		var cc = _instance;
		cc.DOKill();

		// Starts from whichever LUT is mostly showing.
		cc.previousLUT = cc.BlendAmount >= 0.5f ? cc.CurrentLUT : cc.previousLUT;
		cc.CurrentLUT = lut != null ? lut : cc.neutralLUT;
		cc.BlendAmount = 0;

		if (duration <= 0 && delay <= 0)
		{
			cc.BlendAmount = 1;
			if (callback != null) callback();
			return;
		}

		DOTween.To(() => cc.BlendAmount, x => cc.BlendAmount = x, 1f, duration)
			.SetDelay(delay)
			.SetEase(ease)
			.SetTarget(cc)
			.OnComplete(() => { if (callback != null) callback(); });
	}

	public static void ResetLUT(float duration = 0)
	{
		SetLUT(_instance.neutralLUT, duration);
	}
}
