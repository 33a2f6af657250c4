using UnityEngine;

/// <summary>
/// Container for client version artifacts.
/// </summary>
public class ClientVersionDataContainer : ScriptableObject
{
    /// <summary>
    /// Hidden from the inspector, so it is set by code rather than edited by hand.
    /// </summary>
    [HideInInspector] public string clientVersion;
}
