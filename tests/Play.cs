using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Starts the game through the host's scenes on a fresh data folder and types commands, as a user would.
public static class Play
{
    private static StringWriter _log;

    // Everything the game logged since the last start.
    public static string Log => _log.ToString();

    public static string NewDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "card-game-tests", Guid.NewGuid().ToString("N"));
    }

    // A start on the given folder (a fresh one when null), under the given language.
    public static string Start(string dataPath = null, SystemLanguage language = SystemLanguage.English)
    {
        dataPath = dataPath ?? NewDataPath();
        _log = new StringWriter();
        Console.SetOut(_log);
        PhotonNetwork.Disconnect();
        EngineHost.Language = language;
        // Idle loops draw their waits from the start on, so a later seed gives the same match only after a seeded start.
        UnityEngine.Random.InitState(0);
        // A new process has no match; one left by an earlier test would read as a return from it.
        GameManager.ClearCurrGame();
        GameHost.Start(dataPath);
        return dataPath;
    }

    // A start that reaches the main menu: the tutorial was completed before, the privacy policy accepted.
    public static string StartAtMenu(string dataPath = null, SystemLanguage language = SystemLanguage.English)
    {
        dataPath = dataPath ?? NewDataPath();
        EngineHost.DataPath = dataPath;
        EngineHost.Reset();
        PlayerPrefs.SetInt("TUTORIAL_COMPLETED", 1);
        Start(dataPath, language);
        Do("click InfoPopup.OnAccept");
        return dataPath;
    }

    // Seeds the chance of the match started next: UnityEngine.Random and PlayerManager's draw of the
    // start player (seeded from a Guid in the game).
    public static void SeedMatch(int seed)
    {
        UnityEngine.Random.InitState(seed);
        EngineHost.OnFrame -= _seedStart;
        _seedStart = () =>
        {
            if (PlayerManager.Instance != null)
            {
                typeof(PlayerManager).GetField("random", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(PlayerManager.Instance, new System.Random(seed));
                EngineHost.OnFrame -= _seedStart;
            }
        };
        EngineHost.OnFrame += _seedStart;
    }

    private static Action _seedStart;

    public static string Do(params string[] commands)
    {
        return string.Join("\n", commands.Select(GameHost.Run));
    }

    public static string Screen()
    {
        return GameHost.Run("screen");
    }

    // Plays the human seat's turns of the running match through the buttons' handlers and card drags until the
    // winner screen shows; the result is the local player's.
    public static GameResult PlayMatchToEnd(float maxSeconds = 600)
    {
        float end = Time.time + maxSeconds;
        int handBeforeDraw = -1;
        while (Time.time < end)
        {
            ScrWinner winner = UnityEngine.Object.FindObjectOfType<ScrWinner>();
            if (winner != null && winner.GetComponent<CanvasGroup>().alpha > 0f)
            {
                return PlayerManager.GetScoreboard()[0].Object.Id == PlayerManager.GetLocalPlayer().Id ? GameResult.Won : GameResult.Lost;
            }
            // A popup over the match (the campaign's life saver offer) waits for its answer.
            if (UnityEngine.Object.FindObjectsOfType<InfoPopup>().Any(p => p.IsVisible()))
            {
                return GameResult.Unknown;
            }
            if (Gameplay.Instance == null || PlayerManager.Instance == null || PlayerManager.HowManyPlayers() == 0
                || PlayerManager.GetCurrentPlayerId() != PlayerManager.GetLocalPlayer().Id)
            {
                EngineHost.Run(0.2f);
                continue;
            }
            GameState state = Private<GameState>("_currGameState");
            Stack<Card> pile = Private<Stack<Card>>("_discardPile");
            if (pile.Count == 0)
            {
                EngineHost.Run(0.2f);
                continue;
            }
            Card top = pile.Peek();
            List<Card> hand = PlayerManager.GetPlayerById(PlayerManager.GetLocalPlayer().Id).CardsInHand;
            List<CardFunction> functions = Private<List<CardFunction>>("_currentFunctions");
            bool sameRank = Private<bool>("_onlySameRank");
            List<Card> legal = hand.Where(c => GameRulesController.CardCanBePlayed(c, sameRank, top, functions)).ToList();
            if (state == GameState.PUT || state == GameState.CARRIAGE || (state == GameState.PLAY && sameRank && legal.Count > 0))
            {
                // Plain cards first (those of the rank held most, to chain them), function cards kept
                // for later unless someone is about to finish, wild cards last.
                handBeforeDraw = hand.Count;
                bool closing = PlayerManager.GetAllPlayers().Any(p => p.Active && p.CardsInHand.Count <= 2);
                Card card = legal.OrderBy(c => c.GetCardFunctions().Any(f => f.FunctionType == FunctionType.WildCard))
                    .ThenBy(c => closing ? 0 : c.GetCardFunctions().Count)
                    .ThenByDescending(c => hand.Count(h => h.Rank == c.Rank)).FirstOrDefault();
                Do(card != null ? "play " + card.Rank + " " + card.Suit
                    : state != GameState.PUT || functions.Any(f => f.FunctionType == FunctionType.SkipTurn)
                    ? "click UIManager.OnAcceptButtonClick" : "click UIManager.OnGetCardClick");
            }
            else if (state == GameState.LIFELINE)
            {
                bool drawnPlayable = hand.Count == handBeforeDraw + 1 && legal.Contains(hand[handBeforeDraw]);
                Do(drawnPlayable ? "play " + hand[handBeforeDraw].Rank + " " + hand[handBeforeDraw].Suit
                    : "click UIManager.OnAcceptButtonClick");
                handBeforeDraw = -1;
            }
            else if (state == GameState.DEMAND)
            {
                if (top.GetCardFunctions().Any(f => f.FunctionType == FunctionType.DemandRank))
                {
                    Card wanted = hand.Where(c => GameRulesController.CanRankBeDemanded(c.Rank))
                        .OrderByDescending(c => hand.Count(h => h.Rank == c.Rank)).FirstOrDefault();
                    if (wanted != null)
                    {
                        Do("click UIManager.OnRankRequestButtonClick " + wanted.Rank);
                    }
                }
                else
                {
                    Suit suit = hand.Count > 0 ? hand.GroupBy(c => c.Suit).OrderByDescending(g => g.Count()).First().Key : top.Suit;
                    Do("click UIManager.OnSuitRequestButtonClick " + suit);
                }
                Do("click UIManager.OnAcceptButtonClick");
            }
            else if (state == GameState.ACCEPT || (state == GameState.PLAY && ((UnityEngine.UI.Button)typeof(UIManager)
                .GetField("AcceptButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UIManager.Instance)).interactable))
            {
                Do("click UIManager.OnAcceptButtonClick");
            }
            else
            {
                EngineHost.Run(0.2f);
            }
        }
        throw new TimeoutException("the match did not end in " + maxSeconds + " s");
    }

    private static T Private<T>(string field)
    {
        return (T)typeof(Gameplay).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Gameplay.Instance);
    }
}
