using UnityEngine;

/// <summary>
/// Everything the player can use. Restart returns true when the object needs time to restart and
/// reports back through Game.OnWidgetRestartFinished.
/// </summary>
public abstract class NukeObject : MonoBehaviour
{
	public abstract bool OnRestartScene();

	public abstract bool CanUse(UseContext context);

	public abstract void Use(UseContext context);
}
