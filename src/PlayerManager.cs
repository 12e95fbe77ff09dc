/*
 * Scene-level registry of Player wrappers for the current match, reached through the static
 * Instance set in Awake. Players register as their PlayerObjects appear, and the game starts once
 * the expected count is reached; Init then resets every player, picks a points table and a
 * starting index. Turn order is index arithmetic over the list with a non-negative modulo, and
 * PlayerEnd hands out points by finishing order.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager Instance;

    List<Player> _playersList = new List<Player>();

    int _currentIndex;
    int[] _localPointsTab;
    int _playerPos;
    int _startPlayerId;

    System.Random random;

    void Awake()
    {
        Instance = this;

        // Seeding from a fresh Guid hash gives each instance a different random sequence for
        // picking the starting player.
        int rseed = System.Guid.NewGuid().GetHashCode();
        random = new System.Random(rseed);
    }

    public static void ResetPlayerCardsByIndex(int index)
    {
        Instance._playersList[index].ResetCardsInHand();
    }

    public static void ResetPlayerLivesByIndex(int index)
    {
        Instance._playersList[index].ResetLives();
    }

    public static Player GetPlayerByIndex(int index)
    {
        return Instance._playersList[index];
    }

    public static Player GetPlayerById(byte id)
    {
        return Instance._playersList.Find(x => x.Object.Id == id);
    }

    public static List<Player> GetAllPlayers()
    {
        return Instance._playersList;
    }

    public static void RegisterPlayer(PlayerObject playerObject)
    {
        // The same PlayerObject reference is registered only once.
        if (Instance._playersList.Any(x => x.Object == playerObject)) return;

        Debug.Log("@RegisterPlayer: " + playerObject.PlayerName);
        Player player = new Player(playerObject);
        Instance._playersList.Add(player);

        // The expected count is the room's MaxPlayers in multiplayer and the opponents plus the
        // local player otherwise; reaching it hides the loading indicator and starts Gameplay.
        int playersCount = (GameManager.CurrGame.Type == GameType.MULTIPLAYER) ? PhotonNetwork.room.MaxPlayers :
            GameManager.CurrGame.Opponents.Count + 1;
        if (HowManyPlayers() >= playersCount)
        {
            Loader.HideLoadingIndicator();
            Gameplay.Play();
        }
    }

    public static int HowManyPlayers()
    {
        return Instance._playersList.Count;
    }

    public static int HowManyReadyPlayers()
    {
        // These counters return 0 when no instance exists; the other static members assume
        // Instance is set.
        return (Instance != null) ? Instance._playersList.Where(x => x.Object.Ready == true).Count() : 0;
    }

    public static int HowManyActivePlayers()
    {
        return (Instance != null) ? Instance._playersList.Where(x => x.Active == true).Count() : 0;
    }

    public static int HowManyPlayersAreBlocked()
    {
        return (Instance != null) ? Instance._playersList.Where(x => x.WaitTurns > 0).Count() : 0;
    }

    public static int HowManyActiveHumanPlayers()
    {
        return Instance._playersList.Where(x => x.Active == true && x.Object.Human == true).Count();
    }

    public static void SortPlayers()
    {
        // Rebuilds the list in SlotId order; _currentIndex is not changed, so it points into the
        // new order afterwards.
        Instance._playersList = Instance._playersList.OrderBy(p => p.Object.SlotId).ToList();
    }

    public static PlayerObject GetLocalPlayer()
    {
        // Find returns null when no player's view is local, and reading Object then throws.
        return Instance._playersList.Find(p => p.Object.photonView.isMine == true).Object;
    }

    public static int GetNextPlayerIndex()
    {
        return Modulo((Instance._currentIndex + 1), (Instance._playersList.Count));
    }

    public static int GetPreviousPlayerIndex()
    {
        return Modulo((Instance._currentIndex - 1), (Instance._playersList.Count));
    }

    public static int GetCurrentPlayerIndex()
    {
        return Instance._currentIndex;
    }

    public static void SetCurrentPlayerIndex(int index)
    {
        Instance._currentIndex = index;
    }

    public static byte GetCurrentPlayerId()
    {
        return Instance._playersList[Instance._currentIndex].Object.Id;
    }

    public void Init(int startRoundTime)
    {
        _playerPos = 0;

        foreach (Player player in _playersList)
        {
            player.Active = true;
            player.Score = 0;
            player.exceededTimer = 0;
            player.currRoundTime = startRoundTime;
        }

        // More than two players use the HELL table in HELL games and the normal table otherwise;
        // two or fewer use the two-player table.
        if (_playersList.Count > 2)
        {
            _localPointsTab = (GameManager.CurrGame.Type == GameType.HELL) ? GameConstants.POINTS_TAB_HELL : GameConstants.POINTS_TAB;
        }
        else
        {
            _localPointsTab = GameConstants.POINTS_TAB_FOR_TWO_PLAYERS;
        }

        if (GameManager.CurrGame.Type == GameType.TUTORIAL)
        {
            _currentIndex = GameTutorialManager.Instance.StartIndex;
        }
        else
        {
            _currentIndex = random.Next(0, _playersList.Count);
        }

        _startPlayerId = _playersList[_currentIndex].Object.Id;
    }

    public static void PlayerEnd(byte playerId)
    {
        Player player = GetPlayerById(playerId);
        // The first player to finish gets entry 0 of the table, the second entry 1 and so on; the
        // table needs an entry for every finishing position.
        player.Score = Instance._localPointsTab[Instance._playerPos];
        player.Active = false;
        player.Object.Ready = false;
        Instance._playerPos++;
    }

    public static int Modulo(int x, int m)
    {
        // C# % keeps the sign of x, so -1 % 4 is -1 and is lifted to 3, making the previous index
        // from 0 with four players 3; an m of 0 throws.
        int r = x % m;
        return r < 0 ? r + m : r;
    }

    public static bool AnyPlayerActive()
    {
        return Instance._playersList.Any(x => x.Active == true);
    }

    public static bool AnyHumanPlayerActive()
    {
        // The CpuOnlyTest flag makes this report true so matches without humans keep running.
        if (Loader.Instance.CpuOnlyTest) return true;
        return Instance._playersList.Any(x => x.Active == true && x.Object.Human == true);
    }

    public static List<Player> GetScoreboard()
    {
        // OrderByDescending is stable, so tied scores keep their list order.
        return Instance._playersList.OrderByDescending(x => x.Score).ToList();
    }

    public static int GetStartPlayerId()
    {
        return Instance._startPlayerId;
    }

    public static bool AllPlayersReady()
    {
        foreach (Player player in Instance._playersList)
        {
            if (player.Object.Ready == false)
            {
                Debug.Log(player.Object.PlayerName);
                return false;
            }
        }
        return true;
    }

    public static void RemovePlayer(Player player)
    {
        Instance._playersList.Remove(player);
    }

}
