using UnityEngine;

/// <summary>
/// Hacky, messy, dirty little script that disables the touch indicator textures upon pausing or finishing the tutorials.
/// Error-prone since I added this right before release rather than implementing this cleanly in the structure of each
/// scene.
/// 
/// Attach to the touch indicator GameObjects only.
/// </summary>
public class TouchIndicator : MonoBehaviour
{
    /// <summary>
    /// Subscribes in OnEnable and unsubscribes in OnDisable so Game never holds a handler for a
    /// disabled or destroyed indicator.
    /// </summary>
    private void OnEnable()
    {
        Game.instance.OnPauseOrResume += OnPause;
    }

    private void OnDisable()
    {
        Game.instance.OnPauseOrResume -= OnPause;
    }

    /// <summary>
    /// Any pause or resume destroys the indicator, whatever the new state is.
    /// </summary>
    void OnPause(bool newState)
    {
        Destroy(gameObject);
    }
}
