/*
 * A board cell holding None, X or O, shown by enabling one of its two images or neither.
 */
using UnityEngine;
using UnityEngine.UI;

public class WargamesCell : MonoBehaviour {
	public enum CellStates {
		None = 0,
		X = 1,
		O = -1
	}

	public CellStates CurrentState { get; private set; }

	[SerializeField]
	private Image oImage;
	[SerializeField]
	private Image xImage;

	public void OnHoverEnter() {
		// The X preview shows only on an empty cell while WargamesEnding.WaitingOnPlayer is set;
		// exit hides it only on an empty cell, so a played X stays.
		if (CurrentState == CellStates.None && WargamesEnding.WaitingOnPlayer) {
			xImage.enabled = true;
		}
	}

	public void OnHoverExit() {
		if (CurrentState == CellStates.None) {
			xImage.enabled = false;
		}
	}

	public void Clear() {
		xImage.enabled = false;
		oImage.enabled = false;
		CurrentState = CellStates.None;
	}

	public void PlayX() {
		xImage.enabled = true;
		oImage.enabled = false;
		CurrentState = CellStates.X;
	}

	public void PlayO() {
		oImage.enabled = true;
		xImage.enabled = false;
		CurrentState = CellStates.O;
	}
}
