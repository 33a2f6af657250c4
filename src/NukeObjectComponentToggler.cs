/*
 * Switches sets of GameObjects and components on or off when a NukeObject is revealed or hidden.
 * The same Apply routine serves both states, each with its own four lists. Start chooses the first
 * state once, one frame late: the reveal state if the object is a Widget or Tool whose
 * startsRevealed is set, otherwise the hide state. OnRevealPrepare can switch on the reveal
 * Animators before OnRevealBegin runs.
 */
using System.Collections;
using UnityEngine;

public class NukeObjectComponentToggler : MonoBehaviour
{
	public NukeObject nukeObject;
	public GameObject[] activateOnReveal;
	public GameObject[] deactivateOnReveal;
	public GameObject[] activateOnHide;
	public GameObject[] deactivateOnHide;
	public Component[] enableOnReveal;
	public Component[] disableOnReveal;
	public Component[] enableOnHide;
	public Component[] disableOnHide;

	private IEnumerator Start()
	{
		yield return null;
		// Only Widget and Tool are checked, so any other kind of NukeObject starts in the hide
		// state.
		bool startsRevealed = nukeObject is Widget && ((Widget) nukeObject).startsRevealed || nukeObject is Tool && ((Tool) nukeObject).startsRevealed;
		if (startsRevealed) {
			OnRevealBegin();
		} else {
			OnRestartEnd();
		}
	}
	
	/// <summary>
	/// Activations and enables run before deactivations and disables, so an entry that appears in
	/// both lists ends up off.
	/// </summary>
	private void Apply(GameObject[] activate, GameObject[] deactivate, Component[] enable, Component[] disable)
	{
		foreach (GameObject obj in activate) {
			obj.SetActive(true);
		}
		SetIsEnabled(enable, true);
		
		foreach (GameObject obj in deactivate) {
			obj.SetActive(false);
		}
		SetIsEnabled(disable, false);
	}

	public void OnRestartEnd()
	{
		Apply(activateOnHide, deactivateOnHide, enableOnHide, disableOnHide);
	}

	public void OnRevealBegin()
	{
		Apply(activateOnReveal, deactivateOnReveal, enableOnReveal, disableOnReveal);
	}

	/// <summary>
	/// Of enableOnReveal, only the Animators are enabled here. Other component types wait for
	/// OnRevealBegin.
	/// </summary>
	public void OnRevealPrepare()
	{
		foreach (Component component in enableOnReveal) {
			var animator = component as Animator;
			if (animator) {
				animator.enabled = true;
			}
		}
	}

	/// <summary>
	/// Null entries are logged and skipped. Renderer is tried first, then Behaviour, then Collider,
	/// and any other type only logs a warning.
	/// </summary>
	private void SetIsEnabled(Component[] list, bool isEnabled)
	{
		foreach (var component in list) {
			if (!component) {
				Debug.LogError(name + " has a null component in its NukeObjectComponentToggler enable list. Show its Toggler component in the editor to fix it", this);
				continue;
			}
			var renderer = component as Renderer;
			var behaviour = component as Behaviour;
			var collider = component as Collider;
			if (renderer) {
				renderer.enabled = isEnabled;
			} else if (behaviour) {
				behaviour.enabled = isEnabled;
			} else if (collider) {
				collider.enabled = isEnabled;
			} else {
				Debug.LogWarning("Don't know how to enable " + component.GetType().Name, component);
			}
		}
	}
}
