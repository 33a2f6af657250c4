/// <summary>
/// The room is lit by blacklight while this is held.
/// </summary>
public class BlackLight : Tool
{
	private bool isOn;

	protected override void OnPickUp()
	{
		SetLight(true);
	}

	protected override void OnPutDown(SlotForHoldable slot)
	{
		SetLight(false);
	}

	public override bool OnRestartScene()
	{
		SetLight(false);
		return base.OnRestartScene();
	}

	void SetLight(bool on)
	{
		if (isOn == on) return;
		isOn = on;
		SceneLighting.ToggleBlacklight(on);
	}
}
