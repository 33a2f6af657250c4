/// <summary>
/// Three outcomes of a use attempt: None, Used or InvalidObject.
/// </summary>
public enum UseResult
{
	None,
	Used,
	InvalidObject
}
