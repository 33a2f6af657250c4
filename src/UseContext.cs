/*
 * Records at construction what the pointer hit, what it holds, and the game mode and active
 * ending. Apply then uses these values to choose one outcome: use the target, combine the held
 * item with it, or send an idle tool to its focus point. result reports whether anything was used.
 */
using UnityEngine;

public class UseContext
{
	public readonly IPointer pointer;
	public readonly NukeObject target;
	public readonly Holdable held;
	public readonly Game.Mode gameMode;
	public readonly EndingInfo activeEndingInfo;
	public readonly Collider hitCollider;

	public UseResult result;

	public UseContext(IPointer pointer)
	{
		this.pointer = pointer;
		// Searches from the hit collider up through its parents for an enabled NukeObject. If the
		// ray hit nothing, target stays null.
		target = pointer.RaycastHit.collider ? pointer.RaycastHit.collider.transform.GetEnabledComponentInParent<NukeObject>() : null;
		hitCollider = pointer.RaycastHit.collider;
		held = pointer.AttachedHoldable;
		gameMode = Game.instance.state.Mode;
		activeEndingInfo = Game.instance.activeEndingInfo;
	}

	public bool IsEndingActive(Ending ending)
	{
		return gameMode == Game.Mode.Ending && activeEndingInfo.ending == ending;
	}

	public void Apply()
	{
		result = UseResult.None;
		// With nothing targeted, only an idle Tool can act, by moving to its focus point. It is
		// skipped when its Target is tagged Drawer or sits under a Screwdriver.
		if (target == null)
		{
			if (target == null && held != null)
			{
				var toolInside = held as Tool;
				if (!toolInside || !toolInside.IsIdle)
				{
					return;
				}
				//wasn't possible to use on anything. Return to default pos.
				if (toolInside.Target.gameObject.tag == "Drawer" || 
					toolInside.Target.transform.parent.gameObject.GetComponent<Screwdriver>() != null)
				{
					return;
				}
				toolInside.UseOnFocusPoint();
				toolInside.OnFailedCombine();
				result = UseResult.Used;
			}

			return;
		}

		// A ResetSwitch with empty hands or a Gasmask is handled here and returns whether or not
		// it fires, skipping the mode checks below. Any other held item falls through.
		if (target is ResetSwitch)
		{
			if (!held || held is Gasmask)
			{
				if (Game.CanRestart ||
				    (Game.instance.activeEnding &&
				     Game.instance.activeEnding.AllowUse(this)
				     && Game.instance.state.Mode != Game.Mode.EndingReward))
				{
					target.Use(this);
					result = UseResult.Used;
				}
				return;
			}
		}

		// During an ending, or when OfficeSpace has finished, the active ending must allow the
		// use. Otherwise only Playing mode continues.
		if ((gameMode == Game.Mode.Ending) ||
		    (Game.instance.activeEndingInfo != null
		     && Game.instance.activeEndingInfo.ending == Ending.OfficeSpace
		     && gameMode == Game.Mode.EndingFinished))
		{
			var activeEnding = Game.instance.activeEnding;
			if (!activeEnding || !activeEnding.AllowUse(this))
			{
				return;
			}
		}
		else
		{
			if (gameMode != Game.Mode.Playing)
			{
				return;
			}
		}

		if (!held)
		{
			UseTarget();
		}
		else
		{
			if (CanCombine())
			{
				held.UseOnTarget(this);
				result = UseResult.Used;

			}
			else
			{
				// check if pointer is aiming at floor or horizontal plane
				if (!target)
				{
					if (pointer.RaycastHit.distance > 3f || Mathf.Approximately(Mathf.Abs(pointer.RaycastHit.normal.y), 1f))
					{
						return;
					}
				}

				var toolInside = held as Tool;
				if (!toolInside || !toolInside.IsIdle)
				{
					return;
				}

				//wasn't possible to use on anything. Return to default pos.
				if (toolInside.Target.gameObject.tag == "PosterSlot" || toolInside.Target.gameObject.tag == "Drawer" ||
					toolInside.Target.transform.parent.gameObject.GetComponent<Screwdriver>() != null)
				{
					return;
				}
				toolInside.UseOnFocusPoint();
				toolInside.OnFailedCombine();
				result = UseResult.Used;
			}
		}
	}

	void UseTarget()
	{
		if (!target)
		{
			return;
		}

		// Unrevealed widgets and holdables cannot be used. Otherwise the target's own CanUse
		// decides.
		var widget = target as Widget;
		if (widget && !widget.IsRevealed)
		{
			return;
		}

		var holdable = target as Holdable;
		if (holdable && !holdable.IsRevealed)
		{
			return;
		}

		if (target.CanUse(this))
		{
			target.Use(this);
			result = UseResult.Used;
		}
	}

	/// <summary>
	/// The held item and the target must both be present and ready, checked in this order. Final
	/// consent comes from the held item, then from the target.
	/// </summary>
	bool CanCombine()
	{
		var thing = target as TargetForHoldable;
		var widget = target as Widget;
		var tool = held as Tool;

		if (!held)
		{
			return false;
		}

		if (!thing)
		{
			return false;
		}

		if (tool && !tool.IsIdle)
		{
			return false;
		}

		if (widget && !widget.IsRevealed)
		{
			return false;
		}

		if (!held.CanBeUsedOnTarget(this))
		{
			return false;
		}

		return thing.CanBeUsedByHeld(this);
	}
}
