public enum ClockMode
{
	Run,
	Manual,
	TimeTravel
}
