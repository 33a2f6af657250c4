/*
 * A DOTween tween that ignores time scale yoyos step between 0.25 and 1 over time seconds, and
 * each update sets every material on targetRenderers to baseColor lerped toward lerpToColor by
 * step. The endless tween is killed on destroy.
 */
using UnityEngine;
using DG.Tweening;

public class Voober : MonoBehaviour {
	[SerializeField]
	private Renderer[] targetRenderers;

	private Tween tween;
	[SerializeField]
	private Color baseColor = Color.white;
	[SerializeField]
	private Color lerpToColor = Color.white;
	[SerializeField]
	private float time = 0.75f;

	private float step = 0.25f;

	private float GetStep() { return step; }
	private void SetStep(float newVal) { step = newVal; }

	private void Start() {
		tween = DOTween.To(GetStep, SetStep, 1f, time)
		.OnUpdate(() => {
			foreach (var r in targetRenderers) {
				foreach (var m in r.materials) {
					m.color = Color.Lerp(baseColor, lerpToColor, step);
				}
			}
		})
		.SetUpdate(true)
		.SetLoops(-1, LoopType.Yoyo);
	}

	private void OnDestroy() {
		if (tween != null) tween.Kill();
	}
}
