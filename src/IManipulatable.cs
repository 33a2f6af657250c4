/// <summary>
/// Receives a call when manipulation begins and another when it ends.
/// </summary>
public interface IManipulatable
{
	void OnManipulateBegin();
	void OnManipulateEnd();
}
