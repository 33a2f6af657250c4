/*
 * Office ending in which only a held hammer may hit the printer, its button, or a slot that
 * accepts the held item. Start hides the ScreenController object and the ending screen.
 * StartEnding then shows a random message, marks the ending finished and, after EndingDuration
 * seconds (30 by default), makes the player put down a held hammer. CleanUp reactivates the
 * ScreenController.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OfficeSpace : BaseEnding
{
    [SerializeField] GameObject screenRoot;
    [SerializeField] float EndingDuration = 30f;
    [SerializeField] string[] screenMessages;
    private ScreenController screenController;
    private Text uiText;

    private void Start()
    {
        screenController = FindObjectOfType<ScreenController>();
        screenController.gameObject.SetActive(false);
        uiText = GetComponentInChildren<Text>();
        uiText.text = string.Empty;
        screenRoot.SetActive(false);
        StartCoroutine(StartEnding());
    }

    public override bool AllowUse(UseContext useContext)
    {
        if (useContext.held as Hammer != null)
        {
            if (useContext.target as Printer != null || useContext.target as PrinterButton != null)
            {
                return true;
            }
            else if (useContext.target as SlotForHoldable != null && (useContext.target as SlotForHoldable).CanBeUsedByHeld(useContext))
            {
                return true;
            }
        }
        // Any other use, including a hammer aimed at anything else, is refused.
        return false;
    }

    public IEnumerator StartEnding()
    {
        UpdateScreen();
        Game game = Game.instance;
        game.screenWidget.SetScreenEndingState(Ending.OfficeSpace);
        game.OnEndingFinished();
        yield return new WaitForSeconds(EndingDuration);
        Holdable held = game.pointer.AttachedHoldable;
        if (held != null && held as Hammer != null)
        {
            game.hammerWidget.PutDown(1.5f);
        }
    }

    public override void CleanUp()
    {
        screenController.gameObject.SetActive(true);
        Destroy(gameObject);
    }

    internal void UpdateScreen()
    {
        screenRoot.SetActive(true);
        // Integer Random.Range excludes the upper bound, so with 4 messages the index is 0 to 3;
        // an empty array makes this lookup throw.
        uiText.text = screenMessages[Random.Range(0, screenMessages.Length)];
    }
}
