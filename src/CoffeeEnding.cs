/*
 * Starts the coffee ending without resetting the scene: it hides the screen controller, spawns the
 * credits screen, sets the coffee screen state and reveals the coffee platform. Only coffee
 * objects, the reset switch and the button can be used. Here OnEndingFinished is reported only in
 * CleanUp, after the screen controller is restored and the credits are removed.
 */
using UnityEngine;

public class CoffeeEnding : BaseEnding
{
	public GameObject creditsScreenPrefab = null;
	private GameObject creditsScreenObject;

	private ScreenController screenController;

	public void Start()
	{
		screenController = FindObjectOfType<ScreenController>();
		screenController.gameObject.SetActive(false);

		creditsScreenObject = Instantiate(creditsScreenPrefab);

		Game game = Game.instance;
		game.screenWidget.SetScreenEndingState(Ending.Coffee);

		CoffeePlatform platform = FindObjectOfType<CoffeePlatform>();
		platform.Reveal();
	}

	public override bool AllowUse(UseContext useContext)
	{
		return useContext.target is CoffeeCup ||
			useContext.target is CoffeePlatform ||
			useContext.target is ResetSwitch ||
			useContext.target is BigRedButton ||
			useContext.held is CoffeeCup;
	}

	public override void CleanUp()
	{
		screenController.gameObject.SetActive(true);

		Destroy(creditsScreenObject);

		Game game = Game.instance;
		game.OnEndingFinished();

		Destroy(gameObject);
	}
}
