// Stand-in for Steamworks.NET's SteamUserStats (the Steam client is not here): achievements are kept in memory
// for the life of the process and cleared by EngineLoop.Reset; a new unlock is printed, as the client would show it.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly HashSet<string> achieved = new HashSet<string>();

		static SteamUserStats() { EngineLoop.Resetting += () => achieved.Clear(); }

		public static bool RequestCurrentStats() { return true; }

		public static bool SetAchievement(string pchName)
		{
			if (string.IsNullOrEmpty(pchName)) return false;
			if (achieved.Add(pchName)) Debug.Log("Achievement unlocked: " + pchName);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = pchName != null && achieved.Contains(pchName);
			return !string.IsNullOrEmpty(pchName);
		}

		public static bool StoreStats() { return true; }
	}
}
