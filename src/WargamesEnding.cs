/*
 * Runs the WarGames ending. A terminal-style intro is typed out line by line, then a tic-tac-toe
 * screen lets the player pick zero or two players. With two players, each free cell the player
 * picks gets an X, and a recursive search chooses the O reply. A finished board that scores 0
 * shows the replay screen, and any other score starts the nuke sequence. With zero players, the
 * game plays itself fifty times at ever shorter turns, while an air raid and a flashing launch
 * screen run, and then ends on typed win text. The search reports its move through the shared
 * nextMove field and caches results by board string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;

public class WargamesEnding : BaseEnding {

    [SerializeField] GameObject warGamesScreen;
    /// <summary>
    /// Indexed by WargameScreens order: Connecting, Intro, Game, Replay, Win. AutoPlay reads index
    /// 4 as the Win screen.
    /// </summary>
    [SerializeField] GameObject[] screens;
    [SerializeField] Text connectingText;
    [SerializeField] TextCrawler textCrawler;
    [SerializeField] AudioClip typingclip;
    [SerializeField] GameObject backgroundScreen;

    AudioSource audioSource;
    ScreenController screenController;

    enum WargameScreens {
        Connecting,
        Intro,
        Game,
        Replay,
        Win
    }

    string[] introStrings = new[] {
            "ANSWERED\nNEGOTIATING HANDSHAKE..\n",
            "CONNECTING TO REMOTE HOST..\nCONNECTED\n\n",
            "Login: Rowan\n",
            "34BF  ****  2001  YRRB\n" +
             "****  8432  0112  3581\n" +
             "DEAD  BEEF  08AB  D410\n" +
             "****  GRBB  GRYB  ****\n" +
             "FACE  FEED  DEAD  D00D\n" +
             "BAAD  F00D  87BD  AADE\n" +
             "****  1243  1324  ****\n" +
             "BADD  CAFE  CADE  48DE\n" +
             "46AB  D0BA  74E3  AA19\n",
            "GREETINGS PRODUCER FAULKEN.\n\n\n\n",
            "> TIC TAC TOE",
        };

    #region Initialization
    IEnumerator Start() {
        Game game = Game.instance;
        TopDrawer topDrawer = game.topDrawerWidget;
        audioSource = GetComponent<AudioSource>();
        screenController = FindObjectOfType<ScreenController>();

        ShowScreen(WargameScreens.Connecting);
        // Runs alongside the intro, trimming overflowing text every frame until StopAllCoroutines
        // ends it.
        StartCoroutine(CullConnectingText());
        yield return BeginCrawlText(introStrings[0], 0.25f);
        yield return StartCoroutine(topDrawer.OnNegotiateHandshake());
        yield return BeginCrawlText(introStrings[1], 0.25f);
        yield return new WaitForSeconds(0.5f);
        yield return BeginCrawlText(introStrings[2], 0.5f);
        yield return new WaitForSeconds(0.5f);
        yield return BeginCrawlText(introStrings[3], 0.5f);
        yield return new WaitForSeconds(0.25f);
        // Clears the terminal before the greeting, so the greeting starts on an empty screen.
        connectingText.text = string.Empty;
        yield return BeginCrawlText(introStrings[4], 1.0f);
        yield return new WaitForSeconds(1.0f);
        yield return BeginCrawlText(introStrings[5], 1.0f);
        yield return new WaitForSeconds(1.0f);

        // Ends the CullConnectingText loop, which never stops on its own.
        StopAllCoroutines();
        BeginWargames();
    }

    IEnumerator BeginCrawlText(string text, float crawlTime) {
        textCrawler.CrawlText(text, crawlTime);
        textCrawler.enabled = true;
        while (!textCrawler.IsComplete) yield return new WaitForEndOfFrame();
    }

    IEnumerator CullConnectingText() {
        while (true) {
            if (connectingText.preferredHeight > connectingText.rectTransform.rect.height) {
                // Removes everything up to and including the first newline, so one line scrolls
                // off per frame until the text fits. With no newline, IndexOf gives -1 and
                // Substring(0) leaves the text unchanged.
                int newLineIndex = connectingText.text.IndexOf('\n');
                connectingText.text = connectingText.text.Substring(newLineIndex + 1);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void BeginWargames() {
        screenController.gameObject.SetActive(false);
        backgroundScreen.SetActive(true);
        ShowScreen(WargameScreens.Intro);
        WaitingOnPlayer = false;
        Music.PlayWargamesEnd();
        Game.instance.RestartScene();
        SceneLighting.StartDarkRoom(0.5f);
    }

    void ShowScreen(WargameScreens screen) {
        warGamesScreen.SetActive(true);
        for (int i = 0; i < screens.Length; i++) {
            // Exactly one screen is active: the one whose array index matches the enum value.
            screens[i].SetActive(screen == (WargameScreens)i);
        }

        if (screen == WargameScreens.Game) {
            audioSource.clip = showTicTacToeClip;
            audioSource.Play();
        }
    }

    public override void CleanUp() {
        screenController.gameObject.SetActive(true);

        if (screenAnimator != null) {
            screenAnimator.enabled = true;
        }

        Destroy(fx);
        Destroy(gameObject);
    }
    #endregion

    #region War Games

    enum TicTacToeStates {
        None,
        X,
        O
    }

    /// <summary>
    /// Static, so it is shared by every instance. It gates PlayerSelectsCell and is false whenever
    /// a turn is being resolved or the game is not interactive.
    /// </summary>
    public static bool WaitingOnPlayer { get; private set; }

    /// <summary>
    /// Only 0 and 2 players are handled. Zero starts AutoPlay, and two clears the board and waits
    /// for input.
    /// </summary>
    public void SelectPlayers(int numOfPlayers) {
        if (numOfPlayers == 0) {
            ShowScreen(WargameScreens.Game);
            WaitingOnPlayer = false;
            StartCoroutine(AutoPlay());
        }
        else if (numOfPlayers == 2) {
            ShowScreen(WargameScreens.Game);
            ClearGame();
            WaitingOnPlayer = true;
        }
        else {
            Debug.LogError("Invalid number of players selected");
        }
    }

    [Header("Nuke")]
    public GameObject airRaidSirenPrefab;
    public AudioClip detonationSound;
    public GameObject fxPrefab;

    GameObject fx;
    GameObject airRaidSiren;

    IEnumerator AutoNuke() {
        Game game = Game.instance;
        SceneLighting.StartRedAlert(1.0f);
        airRaidSiren = Instantiate(airRaidSirenPrefab);

        yield return new WaitForSeconds(2.0f);
        screenController.gameObject.SetActive(true);
        warGamesScreen.SetActive(false);
        yield return StartCoroutine(game.countdownWidget.DoCountDownAnimation());
        game.screenWidget.SetScreenEndingState(Ending.Nuke);

        AudioSource.PlayClipAtPoint(
            detonationSound,
            game.screenWidget.transform.position
        );

        fx = Instantiate(fxPrefab);
        game.state.Mode = Game.Mode.EndingFailed;
        Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_LOSING_MOVE);
    }
    #endregion

    #region WarGames Auto-Win
    [Header("Tic Tac Toe")]
    [SerializeField] WargamesCell[] cells;
    [SerializeField] AudioClip showTicTacToeClip;
    [SerializeField] AudioClip xPlayClip;
    [SerializeField] AudioClip oPlayClip;

    SpriteRenderer mainScreenSpriteRenderer;
    /// <summary>
    /// Both are looked up lazily by ToggleMainScreen. CleanUp re-enables the animator only if that
    /// lookup has happened.
    /// </summary>
    Animator screenAnimator;

    IEnumerator AutoPlay() {
        Game.instance.OnEndingFinished();
        Game game = Game.instance;
        game.RestartScene();

        StartCoroutine(AirRaid());
        float turnTime = 0.25f;        
        // Each game places a random first X, then four O and X pairs, filling all nine cells.
        // turnTime is multiplied by 0.9 after every pair and is never reset. For example, 0.25 s
        // becomes about 0.164 s after the first game.
        for (int g = 0; g < 50; g++) {
            ClearGame();
            audioSource.clip = showTicTacToeClip;
            audioSource.Play();
            yield return new WaitForSeconds(turnTime);
            int firstMove = UnityEngine.Random.Range(0, cells.Length);
            PlayX(firstMove);

            for (int i = 0; i < 4; i++) {
                // With -1 the search takes the minimizing side. The move it picks is read back
                // from nextMove on the next line.
                EvalulateGame(GetGameState(), -1);
                yield return new WaitForSeconds(turnTime);
                PlayO(nextMove);
                EvalulateGame(GetGameState(), 1);
                yield return new WaitForSeconds(turnTime);
                PlayX(nextMove);
                turnTime *= 0.9f;
            }

            yield return new WaitForSeconds(turnTime);
        }

        // Stopping by name works only because AirRaid started this coroutine by its string name.
        StopCoroutine("LaunchSequenceFreakout");

        ToggleMainScreen(true);
        yield return new WaitForSeconds(4);
        ToggleMainScreen(false);

        ShowScreen(WargameScreens.Win);
        Text textObj = screens[4].GetComponentInChildren<Text>();
        string winStringA = "A Strange Game...";
        string winStringB = "A Strange Game...\n\n\nWouldn't You Prefer A Nice Game Of Chess?";
        textObj.text = string.Empty;
        audioSource.clip = typingclip;
        audioSource.loop = true;

        // The first line is typed over 4 s after a 1 s delay. The second tween starts at 6 s and
        // types the full text, which begins with the same words, while the looping typing sound
        // plays during each.
        textObj.DOText(winStringA, 4.0f).SetDelay(1.0f).SetEase(Ease.Linear)
            .OnStart(() => audioSource.Play())
            .OnComplete(() => audioSource.Stop());

        textObj.DOText(winStringB, 6.0f).SetDelay(6.0f).SetEase(Ease.Linear)
            .OnStart(() => audioSource.PlayDelayed(1.5f))
            .OnComplete(() => {
                audioSource.Stop();

                if (airRaidSiren != null)
                {
                    Destroy(airRaidSiren);
                }

                SceneLighting.StopRedAlert();
                SceneLighting.StartOverheadLighting(1.0f, 1.0f);
            });
    }

    void ToggleMainScreen(bool state) {
        // The screen object is always activated. The state only chooses between the main screen's
        // sprite and the WarGames panel.
        screenController.gameObject.SetActive(true);

        if (mainScreenSpriteRenderer == null) {
            mainScreenSpriteRenderer = screenController.GetComponentInChildren<SpriteRenderer>();
            screenAnimator = screenController.GetComponentInChildren<Animator>();
        }

        warGamesScreen.SetActive(!state);
        mainScreenSpriteRenderer.enabled = state;
    }

    IEnumerator LaunchSequenceFreakout() {
        bool launchAnimStarted = false;
        // The on and off phases each shrink by 10 percent, so the flashing speeds up: 1.5 s, 1.35
        // s, 1.215 s, and so on.
        float turnTime = 1.5f;
        while (true) {
            yield return new WaitForSeconds(turnTime);

            ToggleMainScreen(true);
            screenAnimator.enabled = true;
            turnTime *= 0.9f;

            // The ending animation state is sent only on the first on-phase.
            if (!launchAnimStarted) {
                Game.instance.screenWidget.SetScreenEndingState(Ending.Wargames);
                launchAnimStarted = true;
            }

            yield return new WaitForSeconds(turnTime);
            screenAnimator.enabled = false;
            ToggleMainScreen(false);
            turnTime *= 0.9f;
        }
    }

    IEnumerator AirRaid() {
        yield return new WaitForSeconds(3.5f);
        SceneLighting.StartRedAlert(1.0f);
        airRaidSiren = Instantiate(airRaidSirenPrefab);
        StartCoroutine("LaunchSequenceFreakout");
    }

    public void PlayerSelectsCell(int cellIndex) {
        if (!WaitingOnPlayer) return;
        StartCoroutine(TakeTurns(cellIndex));
    }

    IEnumerator TakeTurns(int cellIndex) {
        // Clicks on an occupied cell do nothing, and WaitingOnPlayer stays true so the player can
        // pick again.
        if (cells[cellIndex].CurrentState == WargamesCell.CellStates.None) {
            // Blocks further clicks while this turn and the O reply are resolved.
            WaitingOnPlayer = false;
            PlayX(cellIndex);
            int[] game = GetGameState();
            bool finished = false;
            int score = ScoreGame(game, out finished);

            yield return new WaitForSeconds(0.25f);

            // O only replies if X's move did not already finish the game.
            if (!finished) {
                EvalulateGame(GetGameState(), -1);
                PlayO(nextMove);
                game = GetGameState();
                score = ScoreGame(game, out finished);
            }

            if (finished) {
                // A score of 0 on a finished board is a full board with no line. Any line at all,
                // for either side, leads to the nuke.
                if (score == 0) {
                    ShowScreen(WargameScreens.Replay);
                }
                else {
                    StartCoroutine(AutoNuke());
                }
            }
            else {
                WaitingOnPlayer = true;
            }
        }
    }

    int[] GetGameState() {
        // One int per cell, in cell array order, from the cell's state enum.
        return cells.Select(x => (int)x.CurrentState).ToArray();
    }

    string GameStateToString(int[] game) {
        string s = string.Empty;
        for (int i = 0; i < game.Length; i++) {
            // Values are concatenated with no separator. A -1 entry contributes two characters,
            // for example [-1,0,1] becomes "-101".
            s += game[i];
        }
        return s;
    }

    void ClearGame() {
        foreach (var cell in cells) {
            cell.Clear();
        }
    }

    void PlayX(int cellIndex) {
        cells[cellIndex].PlayX();
        audioSource.clip = xPlayClip;
        audioSource.Play();
    }

    void PlayO(int cellIndex) {
        cells[cellIndex].PlayO();
        audioSource.clip = oPlayClip;
        audioSource.Play();
    }

    /// <summary>
    /// One cached search result: the chosen cell and the score it leads to.
    /// </summary>
    struct CacheTuple {
        public int NextMove;
        public int EvalValue;
    }

    /// <summary>
    /// Persists across games and turns, so any board string already searched returns at once.
    /// </summary>
    Dictionary<string, CacheTuple> moveCache = new Dictionary<string, CacheTuple>();
    /// <summary>
    /// Written by every level of the recursion. It is only meaningful right after the top-level
    /// EvalulateGame call returns, because that call's selection loop writes it last.
    /// </summary>
    private int nextMove;

    /// <summary>
    /// Searches every continuation. Turns alternate by negating playerTurn. Side 1 keeps the
    /// highest child score and any other side the lowest. A finished board returns its score
    /// without touching nextMove.
    /// </summary>
    int EvalulateGame(int[] game, int playerTurn) {

        bool finished;
        int result = ScoreGame(game, out finished);

        if (finished) {
            return result;
        }

        string gameString = GameStateToString(game);
        if (moveCache.ContainsKey(gameString)) {
            CacheTuple t = moveCache[gameString];
            nextMove = t.NextMove;
            return t.EvalValue;
        }

        // Try every next move and recursively evaluate them.
        List<int> nextMoves = new List<int>();
        List<int> nextEvals = new List<int>();
        for (int i = 0; i < game.Length; i++) {
            if (game[i] == (int)TicTacToeStates.None) {
                nextMoves.Add(i);
                // Places the move on the same array, recurses, then restores the cell. The board
                // is unchanged once the loop ends.
                game[i] = playerTurn;
                nextEvals.Add(EvalulateGame(game, -playerTurn));
                game[i] = (int)TicTacToeStates.None;
            }
        }

        // Determine the most amenable move of the current player and return it.
        int eval;
        if (playerTurn == (int)TicTacToeStates.X) {
            eval = -100;
            for (int i = 0; i < nextEvals.Count; i++) {
                // Because of >= and <=, the last of several equally scored moves wins the tie.
                if (nextEvals[i] >= eval) {
                    eval = nextEvals[i];
                    nextMove = nextMoves[i];
                }
            }
        }
        else {
            eval = 100;
            for (int i = 0; i < nextEvals.Count; i++) {
                if (nextEvals[i] <= eval) {
                    eval = nextEvals[i];
                    nextMove = nextMoves[i];
                }
            }
        }

        moveCache.Add(gameString, new CacheTuple() { NextMove = nextMove, EvalValue = eval });

        return eval;
    }

    int ScoreGame(int[] gameState, out bool finished) {
        // Returns the owning value of the first full row, column or diagonal, with finished left
        // true. Otherwise it returns 0, and finished is false only if some cell is still None. So
        // 0 with finished true means a full board with no line.
        finished = true;

        // Check rows
        for (int i = 0; i < 3; i++) {
            int startIndex = i * 3;
            if (gameState[startIndex] == gameState[startIndex + 1]
                && gameState[startIndex + 1] == gameState[startIndex + 2]
                && gameState[startIndex] != (int)TicTacToeStates.None) {
                return gameState[startIndex];
            }
        }

        // Check columns
        for (int i = 0; i < 3; i++) {
            if (gameState[i] == gameState[i + 3]
                && gameState[i + 3] == gameState[i + 6]
                && gameState[i] != (int)TicTacToeStates.None) {
                return gameState[i];
            }
        }

        // Check diagnols
        if ((gameState[0] == gameState[4]
             && gameState[4] == gameState[8]
             && gameState[4] != (int)TicTacToeStates.None) ||
            (gameState[2] == gameState[4]
             && gameState[4] == gameState[6]
             && gameState[4] != (int)TicTacToeStates.None)) {
            return gameState[4];
        }

        // Check for a tie.
        for (int i = 0; i < gameState.Length; i++) {
            if (gameState[i] == (int)TicTacToeStates.None) {
                finished = false;
                break;
            }
        }

        return 0; // tie
    }
    #endregion
}
