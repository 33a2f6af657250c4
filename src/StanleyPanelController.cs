using System;
using UnityEngine;

/// <summary>
/// Shows the panel's buttons one wave at a time; when every button of the shown wave has been
/// pressed it raises OnWaveComplete and shows the next wave.
/// </summary>
public class StanleyPanelController : MonoBehaviour
{
	[Serializable]
	public class Wave
	{
		public StanleyButton[] buttons;
	}

	[SerializeField] private Wave[] waves;

	private int currentWave;

	public event Action OnWaveComplete;

	void Awake()
	{
		foreach (var wave in waves) {
			foreach (var button in wave.buttons) {
				button.controller = this;
			}
		}
	}

	void Start()
	{
		ShowWave(0);
	}

	void ShowWave(int index)
	{
		currentWave = index;
		for (int i = 0; i < waves.Length; i++) {
			foreach (var button in waves[i].buttons) {
				button.gameObject.SetActive(i == index);
				if (i == index) button.ResetButton();
			}
		}
	}

	internal void OnButtonPressed(StanleyButton button)
	{
		if (currentWave >= waves.Length || Array.IndexOf(waves[currentWave].buttons, button) < 0) return;
		foreach (var b in waves[currentWave].buttons) {
			if (!b.IsPressed) return;
		}

		if (OnWaveComplete != null) OnWaveComplete();
		// After the last wave its pressed buttons stay shown and nothing more is raised.
		if (currentWave + 1 < waves.Length) {
			ShowWave(currentWave + 1);
		} else {
			currentWave = waves.Length;
		}
	}
}
