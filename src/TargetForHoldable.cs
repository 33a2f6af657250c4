/// <summary>
/// A usable object that a held item can also be used on.
/// </summary>
public abstract class TargetForHoldable : NukeObject
{
	public abstract bool CanBeUsedByHeld(UseContext useContext);
}
