using System;
using Steamworks;
using UnityEngine;

/// <summary>
/// The player's Steam achievements, read back from Steam every frame so that an unlock is seen
/// once Steam has it.
/// </summary>
public class SteamGame : MonoBehaviour
{
	// The names are the Steam API names; the values index Achievements.
	public enum Achievement
	{
		ACH_RED_BARON,
		ACH_FASTEST_IN_THE_WEST,
		ACH_DONT_BE_DISTRACTED,
		ACH_ONCE_AGAIN,
		ACH_ON_FIRE,
		ACH_PERFECTIONIST,
		ACH_DECORATE_THE_ROOM,
		ACH_BUTTON_MANIAC,
		ACH_ERGOPHOBIA,
		ACH_GROUNDHOG_DAY,
		ACH_WE_ARE_WATCHING,
		ACH_SEE_NO_EVIL,
		ACH_WARDIALING,
		ACH_CALL_JENNY,
		ACH_SAUSAGE_KING,
		ACH_LOSING_MOVE
	}

	private static readonly string[] names = Enum.GetNames(typeof(Achievement));

	public readonly bool[] Achievements = new bool[names.Length];

	void Start()
	{
		if (SteamManager.Initialized)
			SteamUserStats.RequestCurrentStats();
		ReadAchievements();
	}

	void Update()
	{
		ReadAchievements();
	}

	private void ReadAchievements()
	{
		if (!SteamManager.Initialized)
			return;

		for (int i = 0; i < names.Length; i++)
		{
			bool achieved;
			if (SteamUserStats.GetAchievement(names[i], out achieved))
				Achievements[i] = achieved;
		}
	}
}
