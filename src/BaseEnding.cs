/*
 * Base for endings: each must supply CleanUp, and uses are blocked unless overridden.
 */
using UnityEngine;

public abstract class BaseEnding : MonoBehaviour
{
	public abstract void CleanUp();

	public virtual bool AllowUse(UseContext useContext)
	{
		return false;
	}
}
