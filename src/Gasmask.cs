/// <summary>
/// Held like any holdable; while it is held the reset switch still works (UseContext).
/// </summary>
public class Gasmask : Holdable
{
}
