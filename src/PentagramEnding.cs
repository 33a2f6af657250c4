/*
 * Reports completion, restarts the scene and sets the screen, then starts a five-second LUT fade
 * and shows fxRoot, all within Start with no waits.
 */
using DG.Tweening;
using UnityEngine;

public class PentagramEnding : BaseEnding
{
	[SerializeField] GameObject fxRoot;
	[SerializeField] Texture3D colorCorrectionLUT;

	private void Start()
	{
		Game game = Game.instance;
		game.OnEndingFinished();
		fxRoot.SetActive(false);
		game.RestartScene();
		game.screenWidget.SetScreenEndingState(Ending.Pentagram);

		ColorCorrection.SetLUT(colorCorrectionLUT, 5f, 0f, Ease.Linear, null);

        fxRoot.SetActive(true);
	}

	public override void CleanUp()
	{
		Destroy(gameObject);
	}
}
