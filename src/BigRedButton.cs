using UnityEngine;

public class BigRedButton : Widget
{
	/// <summary>
	/// One object per crack stage: stage n shows cracks[n - 1] and hides the others; stage 0 shows none.
	/// </summary>
	[SerializeField] private GameObject[] cracks;

	public override bool CanUse(UseContext context)
	{
		return true;
	}

	/// <summary>
	/// Only the held hammer: in play its first blow starts the BloodyBaby ending, then that ending takes the
	/// button hits while it still wants them.
	/// </summary>
	public override bool CanBeUsedByHeld(UseContext useContext)
	{
		var ending = Game.instance.activeEnding as BloodyBabyEnding;
		if (!(useContext.held is Hammer)) return false;
		return ending != null ? ending.CanHitButton() : Game.instance.state.Mode == Game.Mode.Playing;
	}

	public override void Use(UseContext context)
	{
		if (context != null && context.held is Hammer)
		{
			HitWithHammer();
			return;
		}

		DefaultUseEffects();
		Game.instance.OnButtonPress();
		Game.instance.OnRedButton();
	}

	/// <summary>
	/// A hammer blow: in play it starts the BloodyBaby ending; in that ending the ending's clip for this hit plays
	/// before the hit is counted.
	/// </summary>
	public void HitWithHammer()
	{
		var ending = Game.instance.activeEnding as BloodyBabyEnding;
		if (ending == null && Game.instance.state.Mode == Game.Mode.Playing)
			Game.instance.SetModeEnding(Ending.BloodyBaby);
		if (ending == null || !ending.CanHitButton())
			return;

		if (audioSource)
			audioSource.PlayOneShot(ending.GetHitButtonClip());
		ending.HitButton();
	}

	public void SetCrackLevel(int level)
	{
		if (cracks == null)
			return;
		for (int i = 0; i < cracks.Length; i++)
		{
			cracks[i].SetActive(i == level - 1);
		}
	}

	protected override void OnRestartBegin()
	{
		SetCrackLevel(0);
	}
}
