/*
 * Holds a static hardware tier that other code queries when choosing effects. Awake sets it to
 * HighEndVR or HighEnd depending on whether VR is enabled. Before any instance wakes it is
 * LowEndVR, and the HardwareType setter can change it. The tiers are single bits that also rise
 * with capability, so PlatformMatch compares them either as masks or by size.
 */
using UnityEngine;
using UnityEngine.VR;

[ExecuteInEditMode]
public class EffectsPlatform : MonoBehaviour
{
	[System.Serializable]
	public enum PlatformHardware
	{
		LowEndVR = 1,
		LowEnd = 2,
		HighEndVR = 4,
		HighEnd = 8,
		Everything = 65535
	}

	[System.Serializable]
	public enum PlatformComparison
	{
		Not,
		Equals,
		BetterThan,
		BetterThanOrEqualTo,
		WorseThan,
		WorseThanOrEqualTo
	}

	private static PlatformHardware _hardwareType = PlatformHardware.LowEndVR;

	[SerializeField]
	public PlatformHardware EmulatedHardwareType;

	public static PlatformHardware HardwareType
	{
		get
		{
			return _hardwareType;
		}
		set
		{
			_hardwareType = value;
		}
	}

	private void Awake()
	{
		if (VRSettings.enabled)
		{
			_hardwareType = PlatformHardware.HighEndVR;
		}
		else
		{
			_hardwareType = PlatformHardware.HighEnd;
		}
	}

	public static bool IsVR()
	{
		return VRSettings.enabled || _hardwareType == PlatformHardware.LowEndVR || _hardwareType == PlatformHardware.HighEndVR;
	}

	public static bool HasHeadTracking()
	{
		return _hardwareType == PlatformHardware.HighEndVR;
	}

	public static bool PlatformMatch(PlatformHardware targetedPlatform, PlatformComparison comparisonType = PlatformComparison.Equals)
	{
		return PlatformMatch((int)targetedPlatform, comparisonType);
	}

	public static bool PlatformMatch(int targetedPlatformMask, PlatformComparison comparisonType = PlatformComparison.Equals)
	{
		// Ordered tests treat the argument as one tier value: with HardwareType HighEnd (8),
		// BetterThanOrEqualTo passes for LowEnd (2), since 2 <= 8.
		if (comparisonType == PlatformComparison.BetterThanOrEqualTo && targetedPlatformMask <= (int)HardwareType)
		{
			return true;
		}
		if (comparisonType == PlatformComparison.BetterThan && targetedPlatformMask < (int)HardwareType)
		{
			return true;
		}
		if (comparisonType == PlatformComparison.WorseThanOrEqualTo && targetedPlatformMask >= (int)HardwareType)
		{
			return true;
		}
		if (comparisonType == PlatformComparison.WorseThan)
		{
			if (targetedPlatformMask > (int)HardwareType)
			{
				return true;
			}
		}
		else if (comparisonType == PlatformComparison.Not)
		{
			// Not passes only when no bit of the mask hits the current tier, e.g. mask 3 against
			// HighEnd (8) gives 0.
			return (targetedPlatformMask & (int)HardwareType) == 0;
		}
		else if ((targetedPlatformMask & (int)HardwareType) != 0)
		{
			return true;
		}
		return false;
	}
}
