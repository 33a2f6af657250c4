/*
 * Caches the object's Canvas at Start; Update does nothing.
 */
using UnityEngine;

public class PlayerMissingUI : MonoBehaviour {
	private Canvas canvas;

	private void Start() {
		canvas = GetComponent<Canvas>();
	}
	private void Update() {
	}
}
