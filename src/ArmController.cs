using UnityEngine;

/// <summary>
/// The arm that reaches through the door; SetState puts its animator in the named state.
/// </summary>
public class ArmController : MonoBehaviour
{
	private Animator animator;

	public string CurrentState { get; private set; }

	void Awake()
	{
		animator = GetComponentInChildren<Animator>();
	}

	public void SetState(string state)
	{
		CurrentState = state;
		animator.Play(state);
	}
}
