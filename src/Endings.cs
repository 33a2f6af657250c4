using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every ending the room knows, which of them are unlocked, and the save of that (one bit per
/// Ending value, in PlayerPrefs).
/// </summary>
public class Endings : MonoBehaviour
{
	private const string saveKey = "ENDINGS";

	// One entry per Ending value except None.
	public List<EndingInfo> endingInfos = new List<EndingInfo>();

	public EndingInfo Get(Ending ending)
	{
		foreach (var info in endingInfos)
		{
			if (info.ending == ending)
				return info;
		}
		Debug.LogError("No EndingInfo for ending " + ending, this);
		return null;
	}

	/// <summary>
	/// Reads the unlocked endings back; false when there is no save yet (a first run).
	/// </summary>
	public bool Load()
	{
		if (!PlayerPrefs.HasKey(saveKey))
			return false;

		int mask = PlayerPrefs.GetInt(saveKey, 0);
		foreach (var info in endingInfos)
			info.isUnlocked = (mask & Bit(info.ending)) != 0;
		return true;
	}

	public void Save()
	{
		PlayerPrefs.SetInt(saveKey, GetSaveState());
		PlayerPrefs.Save();
	}

	public void ClearSave()
	{
		foreach (var info in endingInfos)
			info.isUnlocked = false;
		PlayerPrefs.DeleteKey(saveKey);
		PlayerPrefs.Save();
		InitFlair();
	}

	/// <summary>
	/// Shows the poster of every unlocked ending and the outline of every locked one. HappyDemon and
	/// Pentagram share a wall spot: while one of them is unlocked, the other's outline stays hidden,
	/// as Game.EndingReward does when one of them is won.
	/// </summary>
	public void InitFlair()
	{
		foreach (var info in endingInfos)
		{
			var poster = info.poster;
			if (!poster)
				continue;

			poster.HideGhost();
			if (info.isUnlocked)
			{
				poster.Show();
				poster.ShowOutline(false);
			}
			else
			{
				poster.Hide();
				poster.ShowOutline(!IsPartnerUnlocked(info.ending));
			}
		}
	}

	private bool IsPartnerUnlocked(Ending ending)
	{
		Ending partner;
		if (ending == Ending.HappyDemon) partner = Ending.Pentagram;
		else if (ending == Ending.Pentagram) partner = Ending.HappyDemon;
		else return false;

		foreach (var info in endingInfos)
		{
			if (info.ending == partner)
				return info.isUnlocked;
		}
		return false;
	}

	/// <summary>
	/// The parable never finishes, so it is never rewarded nor unlocked: the counts leave it out.
	/// </summary>
	private static bool IsCounted(EndingInfo info)
	{
		return info.ending != Ending.StanleyParable;
	}

	/// <summary>
	/// The coffee ending comes once every other counted ending is unlocked and it is not.
	/// </summary>
	public bool ShouldDoCoffeeEnding()
	{
		bool hasCoffee = false;
		foreach (var info in endingInfos)
		{
			if (!IsCounted(info))
				continue;
			if (info.ending == Ending.Coffee)
			{
				if (info.isUnlocked)
					return false;
				hasCoffee = true;
			}
			else if (!info.isUnlocked)
			{
				return false;
			}
		}
		return hasCoffee;
	}

	public int GetCompletedEndingsCount()
	{
		int count = 0;
		foreach (var info in endingInfos)
		{
			if (info.isUnlocked && IsCounted(info))
				count++;
		}
		return count;
	}

	public int GetEndingsCount()
	{
		int count = 0;
		foreach (var info in endingInfos)
		{
			if (IsCounted(info))
				count++;
		}
		return count;
	}

	/// <summary>
	/// Bit mask of the unlocked endings: bit n is set when the ending with value n is unlocked.
	/// </summary>
	public int GetSaveState()
	{
		int mask = 0;
		foreach (var info in endingInfos)
		{
			if (info.isUnlocked)
				mask |= Bit(info.ending);
		}
		return mask;
	}

	private static int Bit(Ending ending)
	{
		return 1 << (int)ending;
	}
}
