/// <summary>
/// Event names sent by Analytics.LogEvent; the value's name is the event name.
/// </summary>
public enum AnalyticsEvents
{
	EndingReward
}
