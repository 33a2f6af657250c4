/*
 * Exposes a pointer's current raycast hit and the holdable it carries.
 */
using UnityEngine;

public interface IPointer
{
	RaycastHit RaycastHit { get; }
	Holdable AttachedHoldable { get; }
}
