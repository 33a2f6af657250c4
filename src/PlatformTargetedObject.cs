/*
 * Destroys its whole GameObject on Awake unless EffectsPlatform.PlatformMatch accepts
 * TargetedPlatformMask under ComparisonType; a match leaves it untouched.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public class PlatformTargetedObject : MonoBehaviour
{
	public int TargetedPlatformMask = 1;
	public EffectsPlatform.PlatformComparison ComparisonType = EffectsPlatform.PlatformComparison.BetterThanOrEqualTo;

	private void Awake()
	{
        //if a visual is not supported, delete it.
		if (!EffectsPlatform.PlatformMatch(TargetedPlatformMask, ComparisonType))
		{
			UnityEngine.Object.Destroy(gameObject);
	    }
	}
}
