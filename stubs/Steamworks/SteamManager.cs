// Stand-in for the Steamworks.NET sample's SteamManager (the Steam client is not here): the in-memory client
// stand-in (Steamworks.SteamUserStats) is always available, so Initialized is true.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized { get { return true; } }
}
