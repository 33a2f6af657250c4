using UnityEngine;

/// <summary>
/// The arm that reaches through the door; SetState puts its animator in the named state.
/// </summary>
public class ArmController : MonoBehaviour
{
	[SerializeField] private Animator animator;

	public string CurrentState { get; private set; }

	void Awake()
	{
		if (animator == null)
			animator = GetComponentInChildren<Animator>();
	}

	public void SetState(string state)
	{
		CurrentState = state;
		animator.Play(state);
	}
}
