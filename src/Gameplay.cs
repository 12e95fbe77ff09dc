/*
 * Runs a turn-based card game on the Photon master client: it builds a 52-card deck, deals hands,
 * and drives each turn through the GameLoop coroutine until the match ends. UI handlers and remote
 * calls only set flags through the static methods such as PutCard or OnAcceptButtonClick, and
 * every client is updated through RPCs on UIManager's photon view. GameLoop polls those flags,
 * plays cards through PlayCardCoroutine and PlayCard, and keeps the effects in force in
 * _currentFunctions. Update enforces a per-turn timer, which WaitForAnimation pauses and extends.
 * When a hand empties, CheckIfFinished either spends extra lives and redeals through HotReset, or
 * EndGame sends the scoreboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Derives from Photon.PunBehaviour so the Photon connection callbacks near the end of the class
/// reach it.
/// </summary>
public class Gameplay : Photon.PunBehaviour
{
	/// <summary>
	/// Set in Awake. Every static handler below reaches game state through it, so input goes to the
	/// most recently awakened instance.
	/// </summary>
	public static Gameplay Instance;

	/// <summary>
	/// True while a player chains cards of the rank just played. It is passed to each
	/// CardCanBePlayed check, so the rules can limit plays to that rank.
	/// </summary>
	private bool _onlySameRank;
	private bool _playing;
	/// <summary>
	/// Set by WaitForAnimation while a card animation runs. Update skips its timer checks during
	/// that time.
	/// </summary>
	private bool _waitForAnimation;
	/// <summary>
	/// PhotonNetwork.time when the current human turn started. WaitForAnimation moves it forward by
	/// each wait, so animations do not use up turn time.
	/// </summary>
	private double _startTime;
	/// <summary>
	/// Last whole-second elapsed turn time that Update handled. NextPlayer resets it to 0.
	/// </summary>
	private int _currTime;
	/// <summary>
	/// Set by ForceTurnEnd. NextPlayer adds it to the player's exceededTimer, and the demand step
	/// uses it to accept automatically.
	/// </summary>
	private bool _exceededTime;

	/// <summary>
	/// Card that PutCard picked and GameLoop plays once it sees _putButton.
	/// </summary>
	private Card _currentCard;
	/// <summary>
	/// Last state passed to SetGameState. ForceTurnEnd chooses which button to simulate from it.
	/// </summary>
	private GameState _currGameState;
	/// <summary>
	/// Raised each time play returns to the start player.
	/// </summary>
	private int _currRound;
	private LocalStatistics _statistics;
	private GameRulesController _rules;

	/// <summary>
	/// Pause in seconds after effects are set, cleared or summed, so their icon animations finish
	/// before play goes on.
	/// </summary>
	private const float _waitForFunctionAnimation = 0.6f;
	/// <summary>
	/// Draw pile, dequeued from the front. GetCardsFromPileForDeck refills it from the discard pile
	/// when it runs empty.
	/// </summary>
	private Queue<Card> _cardDeck = new Queue<Card>();
	/// <summary>
	/// Discard pile. Its top card (Peek) is what every play is checked against.
	/// </summary>
	private Stack<Card> _discardPile = new Stack<Card>();
	/// <summary>
	/// Turn lengths in seconds. Everyone gets the first value at game start. After each turn
	/// NextPlayer gives the next value, or the penalty value once a player has timed out three
	/// turns in a row.
	/// </summary>
	private int _firstRoundTime = 20;
	private int _nextRoundTime = 15;
	private int _penaltyRoundTime = 5;
	/// <summary>
	/// Effects in force, such as Draw, SkipTurn, Reverse or a demand. SetCardFunctions fills it,
	/// DecreaseFunctionsLife ages it and ClearAllFunctions empties it.
	/// </summary>
	private List<CardFunction> _currentFunctions = new List<CardFunction>();
	private CpuLogic _cpuLogic;

    /// <summary>
    /// Input flags set by the static UI handlers and polled by GameLoop every frame. ResetButtons
    /// clears get, put and accept at the start of each turn.
    /// </summary>
    public bool _acceptButton { get; private set; }
	public bool _getButton { get; private set; }
	public bool _putButton { get; private set; }
	public bool _requestButton { get; private set; }
	public bool _skipBooster { get; private set; }
	public bool _skipAnimation { get; private set; }
    /// <summary>
    /// True from Awake until StartNewGame runs.
    /// </summary>
    public bool _lobby { get; private set; }

    private void Awake()
	{
		Instance = this;

        if (!Loader.Initialized)
        {
            Loader.LoadItself();
        }

		_lobby = true;
	}

	private void Start()
	{
		// Shows or hides the waiting panel on all clients: shown only in multiplayer. It is
		// buffered, so clients that join later receive it too.
		UIManager.Instance.photonView.RPC("RpcWaitPanelSetActive", PhotonTargets.AllBuffered, GameManager.CurrGame.Type == GameType.MULTIPLAYER);
		if(GameManager.CurrGame.Type == GameType.MULTIPLAYER) 
		{
			// Friend matches wait 50 seconds for opponents and other multiplayer modes wait 25,
			// before DidNotFoundAnyPlayer gives up.
			int waitTime = (((PvP)GameManager.CurrGame).Mode == PvP.ModeType.Friend) ? 50 : 25;
			StartCoroutine(DidNotFoundAnyPlayer(waitTime));
		}
		// Each client creates its own networked player with no extra lives.
		CreatePlayer(ProfileManager.GetCurrentProfile().GetPlayerName(), true, new NetworkAvatar(ProfileManager.GetCurrentProfile().Avatar), 0);

		// Only the master client keeps this object and runs the game logic.
		if (!PhotonNetwork.isMasterClient)
		{
			Destroy(gameObject);
		}

		_cpuLogic = new CpuLogic();

		// Single-player modes fill the table with computer players instead of waiting for other
		// people.
		if(GameManager.CurrGame.Type != GameType.MULTIPLAYER)
		{
			AddPlayersCPU();
		}
	}

	/// <summary>
	/// After waitTime seconds, leaves the room and tells the user if nobody else joined. Play
	/// cancels this wait through StopAllCoroutines once the match starts.
	/// </summary>
	private IEnumerator DidNotFoundAnyPlayer(int waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		if(PlayerManager.HowManyPlayers() <= 1)
		{
			UIManager.Instance.LeaveRoom();
			Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.MM_NO_PLAYERS_TITLE, UIStrings.MM_NO_PLAYERS_BODY);
		}
	}

	/// <summary>
	/// The list reaches the prefab as Photon instantiation data, in the order name, human flag,
	/// serialized avatar, extra lives.
	/// </summary>
	public void CreatePlayer(string playerName, bool human, NetworkAvatar playerAvatar, int extraLives)
	{
        PhotonNetwork.Instantiate(
			"PlayerPrefab", Vector3.zero, Quaternion.identity, 0,
			new List<object>
			{
				playerName,
				human,
				Serialization.SerializeObject(playerAvatar),
				extraLives
			}.ToArray());
	}

	public void Update()
	{
		// Times only human turns, only on the master, and only in online play. GameLoop sets
		// _playing for human turns, and ForceTurnEnd and NextPlayer clear it.
		if(!_waitForAnimation && _playing && PhotonNetwork.isMasterClient && !PhotonNetwork.offlineMode)
		{
			// Acts once per whole second and publishes the seconds left to the room, one second
			// behind. Example with currRoundTime 15: when elapsed reaches 3, _currTime is 2, so 13
			// is published and _currTime becomes 3. At elapsed 16 the value published is 0. At
			// elapsed 17 the stored 16 exceeds 15 and the turn is forced to end.
			if(_currTime != (int)(PhotonNetwork.time - _startTime))
			{
				if(_currTime > PlayerManager.GetPlayerByIndex(PlayerManager.GetCurrentPlayerIndex()).currRoundTime)
				{
					Debug.Log("currTime: " + _currTime + " , startTime: " + _startTime);
					ForceTurnEnd();
				}
				else
				{
					ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable()
					{
						{ "st", PlayerManager.GetPlayerByIndex(PlayerManager.GetCurrentPlayerIndex()).currRoundTime - _currTime }
					};
					PhotonNetwork.room.SetCustomProperties(prop);
					_currTime = (int)(PhotonNetwork.time - _startTime);
				}
			}
		}
	}

	/// <summary>
	/// With useLifesaver, spends one lifesaver on the profile and subtracts one unit of virtual
	/// currency through PlayFab behind a loading indicator. Success calls back here without the
	/// flag. An error shows a popup whose action calls HotReset(true) again.
	/// </summary>
	private void HotReset(bool useLifesaver = false)
    {
        if(useLifesaver)
        {
            ProfileManager.GetCurrentProfile().UseLifesaver();
            Debug.LogWarning("SUBSTRACT_LIFE");
            Loader.ShowLoadingIndicator();
            Singleton<PlayFabManager>.Instance.SubstractVirtualCurrency(
                "LR",
                1,
                OnSubstractVirtualCurrencySuccess,
                OnSubstractVirtualCurrencyError
                );
        }
        else
        {
            // A plain restart clears every client's board, deals a new game through Restart, and
            // sends the local player's ready signal so StartGameCoroutine's ready check can pass.
            Debug.Log("Hot Restart");
            UIManager.Instance.photonView.RPC("RpcClear", PhotonTargets.AllViaServer);
            Restart();
            PlayerManager.GetLocalPlayer().CmdSendReady();
        }
    }

    private void OnSubstractVirtualCurrencyError(PlayFab.PlayFabError error)
    {
        Singleton<PopUpManager>.Instance.ShowPlayFabError(error, () => {
            HotReset(true);
        });
    }

    private void OnSubstractVirtualCurrencySuccess(PlayFab.ClientModels.ModifyUserVirtualCurrencyResult result)
    {
        // Hides the indicator shown before the currency request, then restarts normally.
        Loader.HideLoadingIndicator();
        HotReset();
    }

    /// <summary>
    /// Answers for a player whose time ran out. In START, PUT or DRAW it accepts a pending SkipTurn
    /// wait, or otherwise draws through the get button. In any later state it accepts. Clearing
    /// _playing stops Update and ends GameLoop's wait loops that check it.
    /// </summary>
    private void ForceTurnEnd()
	{
		Debug.Log("@TakeAction" + _currGameState);
		_playing = false;
		switch(_currGameState)
		{
			case GameState.START:
			case GameState.PUT:
			case GameState.DRAW:
				if(_currentFunctions.Any(x => x.FunctionType == FunctionType.SkipTurn)) {
					_acceptButton = true;
				} else {
					_getButton = true;
				}
				Debug.Log("Get");
				break;

			default:
				_acceptButton = true;
				Debug.Log("Accept");
				break;
		}
		_exceededTime = true;
	}

	private void AddPlayersCPU()
	{
		if(GameManager.CurrGame.Opponents.Count > 0)
		{
			for (int i = 0; i < GameManager.CurrGame.Opponents.Count; i++)
			{
				// Each opponent gets an upper-cased name, is marked non-human and keeps its
				// configured extra lives.
				CreatePlayer(GameManager.CurrGame.Opponents[i]._name.ToString().ToUpper(), false, new NetworkAvatar(GameManager.CurrGame.Opponents[i]._avatar), GameManager.CurrGame.Opponents[i]._extraLives);
			}
		}
	}

	/// <summary>
	/// Starts the match: hides the waiting panel, closes and hides the room so it takes no more
	/// players, and cancels pending coroutines such as DidNotFoundAnyPlayer before Init runs.
	/// </summary>
	public static void Play()
	{
		UIManager.Instance.photonView.RPC("RpcWaitPanelSetActive", PhotonTargets.AllViaServer, false);
		PhotonNetwork.room.IsOpen = false;
		PhotonNetwork.room.IsVisible = false;
		Instance.StopAllCoroutines();
		Instance.StartCoroutine(Instance.Init());
	}

	private IEnumerator Init()
	{
		// The 0.66-second waits come before and after the panel setup RPC, and only then are
		// players sorted and a fresh ordered deck built.
		float syncOverTime = 0.66f;
		yield return new WaitForSeconds(syncOverTime);

		UIManager.Instance.photonView.RPC("RpcSetupPanels", PhotonTargets.AllViaServer);

		yield return new WaitForSeconds(syncOverTime);
		PlayerManager.SortPlayers();

		_cardDeck = CreateDeck();

		StartNewGame();
	}

	/// <summary>
	/// Resets per-game turn state and statistics, gives every player the first-round time, and
	/// hands over to StartGameCoroutine. Restart also comes through here after Clear.
	/// </summary>
	private void StartNewGame()
	{
		StopAllCoroutines();
		ClearAllFunctions();
		_lobby = false;
		_playing = false;
		_onlySameRank = false;
		_waitForAnimation = false;
		_statistics = new LocalStatistics();

		PlayerManager.Instance.Init(_firstRoundTime);

		StartCoroutine(StartGameCoroutine());
	}

	private IEnumerator StartGameCoroutine()
	{
		// Blocks until every player reports ready. Human players send this signal, and Restart
		// marks computer players ready.
		while (!PlayerManager.AllPlayersReady())
		{
			yield return null;
		}

		UIManager.Instance.photonView.RPC("RpcWaitPanelSetActive", PhotonTargets.AllViaServer, false);

		yield return new WaitForSeconds(0.33f);

		Debug.Log("Game difficulty:" + GameManager.CurrGame.Difficulty);
		// Tutorials use the scripted deck. Other modes shuffle the deck that Init or Clear built.
		_cardDeck = GameManager.CurrGame.Type == GameType.TUTORIAL ? GameTutorialManager.Instance.GetTutorialDeck() : _cardDeck.Shuffle();
		yield return new WaitForSeconds(1.0f);

		if(GameManager.CurrGame.Type == GameType.CAMPAIGN)
			UIManager.Instance.photonView.RPC("RpcShowSkipAnimationButton", PhotonTargets.AllViaServer, true);

		// Deals GetStartCardCount cards to each player in index order, one whole hand at a time,
		// with 0.1875 s between cards. The campaign skip button zeroes those times through
		// _skipAnimation.
		for (int i = 0; i < PlayerManager.HowManyPlayers(); i++)
		{
			List<Card> cards = new List<Card>();
			for (int j = 0; j < GameRulesController.GetStartCardCount(); j++)
			{
				cards.Add(GetCardFromDeck());
			}
			yield return StartCoroutine(AddCardsToPlayerCoroutine(PlayerManager.GetPlayerByIndex(i).Object.Id, cards, UIManager.CardMoveAnimTime, 0.1875f));
		}
		_skipAnimation = false;
		if (GameManager.CurrGame.Type == GameType.CAMPAIGN)
			UIManager.Instance.photonView.RPC("RpcShowSkipAnimationButton", PhotonTargets.AllViaServer, false);

		// The opening pile card is the first card without functions. It goes straight onto the
		// pile, and none of its effects are applied.
		Card first = FindCardForPile();
		_currentCard = first;
		yield return StartCoroutine(MoveFromDeckToDiscardCoroutine(first));

		_statistics.StartTime = Time.realtimeSinceStartup;
		// Starts at -1, so GameLoop's first increment makes this round 0.
		_currRound = -1;
		
		StartCoroutine(GameLoop());
	}

	/// <summary>
	/// Rotates through the deck at most once. Each card with functions goes back to the end of the
	/// queue, and the first plain card is removed and returned. The loop bound stays fixed because
	/// one card is put back for each card taken out.
	/// </summary>
	private Card FindCardForPile()
	{
		Card card = null;

		for(int i = 0; i < _cardDeck.Count; i++)
		{
			card = _cardDeck.Dequeue();
			if(card.GetCardFunctions().Count == 0)
				return card;

			_cardDeck.Enqueue(card);
		}

		return card;
	}

	private void ResetButtons()
	{
		_getButton = false;
		_putButton = false;
		_acceptButton = false;
	}

	private void ResetBoosters()
	{
		_skipBooster = false;
	}

	private IEnumerator GameLoop()
	{
		// One pass per turn, until EndGame or Clear stops all coroutines. Each pass finds the
		// current player, skipping inactive ones, and ages effects. It then plays out a waiting,
		// computer or human turn, then a possible demand and encouragement, and NextPlayer moves
		// play on.
		while (true)
		{
			yield return new WaitForSeconds(0.2f);
			_waitForAnimation = false;

			byte currPlayerId = PlayerManager.GetCurrentPlayerId();
			Player player = PlayerManager.GetPlayerById(currPlayerId);
			PhotonPlayer conn = PhotonPlayer.Find(player.Object.photonView.ownerId);

			// Each turn starts with every client's UI disabled and the input flags cleared, so
			// clicks from the previous turn cannot carry over.
			UIManager.Instance.photonView.RPC("RpcDisableUIForAll", PhotonTargets.AllViaServer);
			ResetButtons();
			ResetBoosters();

			string playerName = PlayerManager.GetPlayerById(currPlayerId).Object.PlayerName;

			if (PlayerManager.GetStartPlayerId() == currPlayerId)
				_currRound++;

			Debug.Log(string.Format("Player Id: {0}, Player name: {1}, Round: {2},  ", PlayerManager.GetCurrentPlayerId(), playerName, _currRound));

			// Players who have finished or left still hold a seat and are passed over here.
			if (!player.Active)
			{
				NextPlayer();
				continue;
			}

			// Pile top before this turn. It is compared later to tell whether this turn played a
			// card.
			Card startCard = _discardPile.Peek();

			// Effects age only on the turns of players who are not waiting out a skip.
			if (player.WaitTurns == 0)
				DecreaseFunctionsLife();

			yield return new WaitForSeconds(0.3f);
			UIManager.Instance.photonView.RPC("RpcShowPanelIndicator", PhotonTargets.AllViaServer, currPlayerId);
			yield return SetGameState(GameState.START);

			// A waiting player spends the whole turn serving one waited turn. The waiting panel
			// stays shown while turns remain.
			if (player.WaitTurns > 0)
			{
				player.WaitTurns--;
				UIManager.Instance.photonView.RPC("RpcShowPanelWaiting", PhotonTargets.AllViaServer, currPlayerId, player.WaitTurns > 0, PlayerManager.GetPlayerById(currPlayerId).WaitTurns);
			}
			else if (!PlayerManager.GetPlayerById(currPlayerId).Object.Human || Loader.Instance.CpuOnlyTest)
			{
				yield return StartCoroutine(SimulateCpu(currPlayerId));
			}
			else
			{
				UIManager.Instance.photonView.RPC("RpcSetTimerColor", PhotonTargets.AllViaServer, currPlayerId);
				// Starts the clock: from here on Update times this turn against the player's
				// currRoundTime.
				_startTime = PhotonNetwork.time;
				_playing = true;

				foreach (CardFunction item in _currentFunctions)
				{
					Debug.Log(string.Format("$Current function - {0}", item.FunctionType));
				}

				// The prompt follows the strongest pending effect: Draw first, then SkipTurn, then
				// a plain prompt to play or draw.
				if (HasCardToPlay(currPlayerId))
				{
					Debug.Log(playerName + " has card that can play with");
					if (_currentFunctions.Any(x => x.FunctionType == FunctionType.Draw))
					{
						Draw function = (Draw)_currentFunctions.Find(x => x.FunctionType == FunctionType.Draw);
						UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, UIStrings.GAME_PUT_OR_GET + " " + function.HowManyCards + " " + UIStrings.GAME_CARDS);
					}
					else if (_currentFunctions.Any(x => x.FunctionType == FunctionType.SkipTurn))
					{
						SkipTurn function = (SkipTurn)_currentFunctions.Find(x => x.FunctionType == FunctionType.SkipTurn);
						UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, UIStrings.GAME_PUT_OR_WAIT + " " + function.HowManyTurns + " " + UIStrings.GAME_TURNS);
					}
					else
					{
						UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, UIStrings.GAME_PUT_OR_GET);
					}

					UIManager.Instance.photonView.RPC("TargetRpcEnableCardsInHand", conn, currPlayerId);
				}
				else
				{
					Debug.Log(playerName + " has no cards to play");
					var text = string.Empty;
					// The penalty defaults to one card, and a pending Draw raises it to its
					// HowManyCards. Example: a Draw of 3 gives the text with 3 and the plural card
					// word.
					var howManyCards = 1;

					if(_currentFunctions.Any(x => x.FunctionType == FunctionType.SkipTurn))
					{
						text = UIStrings.GAME_CANT_PUT_WAIT + " " +  ((SkipTurn)_currentFunctions.Find(x => x.FunctionType == FunctionType.SkipTurn)).HowManyTurns + " " + UIStrings.GAME_TURNS;
					}
					else
					{
						if(_currentFunctions.Any(x => x.FunctionType == FunctionType.Draw)) {
							howManyCards = ((Draw)_currentFunctions.Find(x => x.FunctionType == FunctionType.Draw)).HowManyCards;
						}
						text = UIStrings.GAME_CANT_PUT_GET + " " + howManyCards + " " + ((howManyCards > 1) ? UIStrings.GAME_CARDS : UIStrings.GAME_CARD) + ".";
					}

					// Enabled here only while some pending effect is not SkipTurn. The PUT step
					// below enables it again whenever no SkipTurn is pending.
					UIManager.Instance.photonView.RPC("TargetRpcEnableGetCardButton", conn, _currentFunctions.Any(x => x.FunctionType != FunctionType.SkipTurn));
					UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, text);

					yield return SetGameState(GameState.DRAW);
				}
                yield return SetGameState(GameState.PUT);
                // Under a pending SkipTurn the player accepts the wait. Otherwise the get button
                // draws.
                if(_currentFunctions.Any(x => x.FunctionType == FunctionType.SkipTurn))
				{
					UIManager.Instance.photonView.RPC("TargetRpcShowAcceptButton", conn, true);
				} else {
					UIManager.Instance.photonView.RPC("TargetRpcEnableGetCardButton", conn, true);
				}
				// Waits for a card play, a draw, an accept or the skip booster. On timeout,
				// ForceTurnEnd sets one of these flags.
				while (!_getButton && !_putButton && !_acceptButton && !_skipBooster)
				{
					yield return null;
				}

				UIManager.Instance.photonView.RPC("TargetRpcEnableGetCardButton", conn, false);

                // Counts cards put this turn. More than two gives the super-combo message below.
                int puttedCards = 0;
                if (_putButton)
				{
					_putButton = false;
					yield return StartCoroutine(PlayCardCoroutine(_currentCard, currPlayerId));
					Card card = _discardPile.Peek();

					puttedCards++;

					// Carriage: after a play, more cards of the same rank may follow until the
					// player accepts or has none of that rank left. Example: putting one 7 while
					// holding two more allows two more puts, which makes puttedCards 3.
					if (HasMoreCardWithSameRank(card, currPlayerId))
					{
						UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, UIStrings.GAME_PUT_MORE);
						UIManager.Instance.photonView.RPC("TargetRpcEnableCardsInHand", conn, currPlayerId);
						UIManager.Instance.photonView.RPC("TargetRpcShowAcceptButton", conn, true);
						_onlySameRank = true;
						yield return SetGameState(GameState.CARRIAGE);
						while (!_acceptButton && HasMoreCardWithSameRank(card, currPlayerId))
						{
							if (_putButton)
							{
								puttedCards++;
								_putButton = false;
                               
                                yield return StartCoroutine(PlayCardCoroutine(_currentCard, currPlayerId));
								if (HasMoreCardWithSameRank(card, currPlayerId))
								{
									UIManager.Instance.photonView.RPC("TargetRpcEnableCardsInHand", conn, currPlayerId);
								}
							}
							yield return null;
						}
						_onlySameRank = false;
					}

					// With no same-rank card left, accept is set, so the turn ends without waiting
					// for a click.
					if (!HasMoreCardWithSameRank(card, currPlayerId))
					{
						UIManager.Instance.photonView.RPC("TargetRpcDisableCardsInHand", conn, currPlayerId);
						UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, UIStrings.GAME_PUT_NO_MORE);
						_acceptButton = true;
					}

					yield return SetGameState(GameState.ACCEPT);

					while (!_acceptButton)
					{
						yield return null;
					}
				}
				else if (_acceptButton)
				{
	                // Accepting under SkipTurn sets the wait count and uses up the effect.
	                // Accepting without SkipTurn simply ends the turn.
	                if(_currentFunctions.Any(x => x.FunctionType == FunctionType.SkipTurn))
	                {
	                    SkipTurn function = (SkipTurn)_currentFunctions.Find(x => x.FunctionType == FunctionType.SkipTurn);
	                    PlayerManager.GetPlayerById(currPlayerId).WaitTurns = function.HowManyTurns;
	                    UIManager.Instance.photonView.RPC("RpcShowPanelWaiting", PhotonTargets.AllViaServer, currPlayerId, true, PlayerManager.GetPlayerById(currPlayerId).WaitTurns);
			    		ClearAllFunctions();
	                }
				}
				else if (_getButton)
				{
					Debug.Log("Get button case");
					_getButton = false;
                    UIManager.Instance.photonView.RPC("TargetRpcDisableCardsInHand", conn, currPlayerId);
                    UIManager.Instance.photonView.RPC("TargetRpcEnableGetCardButton", conn, false);


                    // Draws one card and refills the deck from the discard pile first if it is
                    // empty. Nothing is drawn when CanGetFromDeck fails.
                    if (CanGetFromDeck())
					{
						if (_cardDeck.Count <= 0)
						{
							yield return StartCoroutine(GetCardsFromPileForDeck());
						}

						Card newCard = GetCardFromDeck();
						yield return StartCoroutine(AddCardToPlayerCoroutine(currPlayerId, newCard, UIManager.CardMoveAnimTime));
						Instance._statistics.Draws++;
						UIManager.Instance.photonView.RPC("TargetRpcShowNewCard", conn, newCard.Rank, newCard.Suit);
                        Debug.Log(" new card added: " + newCard.Rank + " / " + newCard.Suit);
                        yield return SetGameState(GameState.LIFELINE);

                        // A drawn card that can be played may be put at once. Under Draw the
                        // player may instead take the rest of the penalty, otherwise continue by
                        // accepting. The wait also ends when the timer clears _playing.
                        if (GameRulesController.CardCanBePlayed(newCard, _onlySameRank, _discardPile.Peek(), _currentFunctions))
						{
							UIManager.Instance.photonView.RPC("TargetRpcEnableCardInHand", conn, currPlayerId, newCard.Rank, newCard.Suit, true);

							if (_currentFunctions.Any(x => x.FunctionType == FunctionType.Draw))
							{
								UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, UIStrings.GAME_PUT_OR_GET_REST);
								UIManager.Instance.photonView.RPC("TargetRpcEnableGetCardButton", conn, true);
							}
							else
							{
								UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, UIStrings.GAME_PUT_OR_CONTINUE);
								UIManager.Instance.photonView.RPC("TargetRpcShowAcceptButton", conn, true);
							}

							while (!_acceptButton && !_putButton && !_getButton && _playing)
							{
								yield return null;
							}
                            
							if (_putButton)
							{
								_putButton = false;
								yield return StartCoroutine(PlayCardCoroutine(_currentCard, currPlayerId));
							}
							else if (_getButton)
							{
								UIManager.Instance.photonView.RPC("TargetRpcEnableCardInHand", conn, currPlayerId, newCard.Rank, newCard.Suit, false);
							}
						}
						// Runs when the drawn card cannot be played on the pile, get was pressed,
						// or the time ran out.
						if (!GameRulesController.CardCanBePlayed(newCard, _onlySameRank, _discardPile.Peek(), _currentFunctions) || _getButton || !_playing )
						{
							if (CanGetFromDeck())
							{
								// The Draw penalty counts the card already drawn, so HowManyCards
								// - 1 more are taken. Example: with a Draw of 4, one card came
								// above and three come here. Draws stop without notice once
								// neither deck nor pile can supply a card, and the effect is
								// cleared either way.
								if (_currentFunctions.Any(x => x.FunctionType == FunctionType.Draw))
								{
									List<Card> cards = new List<Card>();
									UIManager.Instance.photonView.RPC("RpcPlayAnimation", PhotonTargets.AllViaServer, AvatarAnimController.Animations.Sad, currPlayerId);

									Draw drawFunction = (Draw)_currentFunctions.Find(x => x.FunctionType == FunctionType.Draw);
									for (int i = 0; i < drawFunction.HowManyCards - 1; i++)
									{
										if (CanGetFromDeck())
										{
											if (_cardDeck.Count <= 0)
											{
												yield return StartCoroutine(GetCardsFromPileForDeck());
											}
											cards.Add(GetCardFromDeck());
											Instance._statistics.Draws++;
											Debug.Log(Instance._statistics.Draws);
										}
									}
									if (cards.Count > 0)
									{
										yield return StartCoroutine(AddCardsToPlayerCoroutine(currPlayerId, cards, UIManager.CardMoveAnimTime, UIManager.CardWaitAnimTime));
										foreach(Card c in cards)
											UIManager.Instance.photonView.RPC("TargetRpcShowNewCard", conn, c.Rank, c.Suit);
									}
									ClearAllFunctions();
								}

								// The player then sees the new-cards text and must accept, unless
								// the time has run out.
								UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, UIStrings.GAME_NEW_CARDS);
								UIManager.Instance.photonView.RPC("TargetRpcShowAcceptButton", conn, true);
								UIManager.Instance.photonView.RPC("TargetRpcEnableGetCardButton", conn, false);

								while (!_acceptButton && _playing)
								{
									yield return null;
								}
							}
						}
					}
                        UIManager.Instance.photonView.RPC("TargetRpcDisableCardsInHand", conn, currPlayerId);
                }

                _acceptButton = false;
                UIManager.Instance.photonView.RPC("TargetRpcShowAcceptButton", conn, false);

                //check for demandsuit and demandrank
                Card cardOnPile = _discardPile.Peek();
                // Only a card played during this turn can raise a demand.
                if (startCard != cardOnPile)
				{
					if (cardOnPile.GetCardFunctions().Any(x => x.FunctionType == FunctionType.DemandSuit) ||
							cardOnPile.GetCardFunctions().Any(x => x.FunctionType == FunctionType.DemandRank))
					{
						// DemandRank wins when a card carries both demand types.
						if (cardOnPile.GetCardFunctions().Any(x => x.FunctionType == FunctionType.DemandRank))
						{
							UIManager.Instance.photonView.RPC("TargetRpcShowDemandRankPanel", conn, true);
						}
						else if (cardOnPile.GetCardFunctions().Any(x => x.FunctionType == FunctionType.DemandSuit))
						{
							UIManager.Instance.photonView.RPC("TargetRpcShowDemandSuitPanel", conn, true);
						}
						UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, UIStrings.GAME_GIVE_REQUEST);
						yield return SetGameState(GameState.DEMAND);
						UIManager.Instance.photonView.RPC("TargetRpcShowAcceptButton", conn, true);
						// On timeout the demand is skipped: accept is forced, which clears the
						// effects below.
						if (_exceededTime)
						{
                            _acceptButton = true;
						}
						while (!_requestButton && !_acceptButton)
						{
							yield return null;
						}

						// The request handler has already stored the chosen demand. The player
						// still confirms with accept.
						if (_requestButton)
						{
							UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, UIStrings.GAME_ACCEPT);
							_requestButton = false;
							while (!_acceptButton)
							{
								yield return null;
							}
						}
                        else if(_acceptButton)
                        {
                            ClearAllFunctions();
                        }
                        UIManager.Instance.photonView.RPC("TargetRpcShowDemandRankPanel", conn, false);
						UIManager.Instance.photonView.RPC("TargetRpcShowDemandSuitPanel", conn, false);
						_acceptButton = false;
						UIManager.Instance.photonView.RPC("TargetRpcShowAcceptButton", conn, false);
						yield return SetGameState(GameState.ACCEPT_DEMAND);
					}
				}

                // Example: three cards put in one turn, or a Draw total of 7 or more, qualifies
                // for a message.
                bool superCombo = puttedCards > 2;
                bool unstoppable = _currentFunctions.Any(x => x.FunctionType == FunctionType.Draw) && ((Draw)_currentFunctions.Find(x => x.FunctionType == FunctionType.Draw)).HowManyCards > 6;

                // Shown only when the current player is the master's own local player. The RPC
                // targets that player's connection.
                if(PlayerManager.GetLocalPlayer().Id == currPlayerId)
                {
                    if(superCombo || unstoppable)
                    {
                        EncouragementType type = EncouragementType.SUPER_COMBO;

                        yield return new WaitForSeconds(0.05f);
                        float animTime = 0.85f;
                        if(superCombo)
                        {
                            type = EncouragementType.SUPER_COMBO;
                        }
                        else if(unstoppable)
                        {
                            type = EncouragementType.YOU_ROCK;
                            // Unstoppable picks a random message type other than SUPER_COMBO.
                            var types = ((EncouragementType[])Enum.GetValues(typeof(EncouragementType))).ToList();
                            types.Remove(EncouragementType.SUPER_COMBO);
                            type = types[UnityEngine.Random.Range(0, types.Count)];
                        }
                        UIManager.Instance.photonView.RPC("RpcSetEncouragementMessage", conn, type, animTime);
                        yield return new WaitForSeconds(animTime);
                    }
                }
            }
            // End of turn: clear the prompt, give the tutorial its NEXT step, and pass play on.
            UIManager.Instance.photonView.RPC("TargetRpcSetTextForPanel", conn, string.Empty);
            yield return SetGameState(GameState.NEXT);
            NextPlayer();
		}
	}

	/// <summary>
	/// Records the state for ForceTurnEnd. In tutorial games it also runs the tutorial step for
	/// this round, state and player index before play resumes. Callers yield on the returned
	/// enumerator so that step can finish first.
	/// </summary>
	private IEnumerator SetGameState(GameState state)
	{
		_currGameState = state;
		if(GameManager.CurrGame.Type == GameType.TUTORIAL)
		{
			yield return StartCoroutine(GameTutorialManager.Instance.MakeStepCorotuine(_currRound, state, PlayerManager.GetCurrentPlayerIndex()));
		}
	}

	private bool CheckCardsIntersect(List<Card> check, List<Card> data){
		if(check.Intersect(data).Count() > 0) {
			return true;
		} else {
			return false;
		}
	}

	private void NextPlayer()
	{
		// Stops the clock and tracks timeouts: each timed-out turn in a row raises exceededTimer,
		// and any normal turn resets it to 0. Example: a third timeout in a row makes it 3, so
		// later turns get 5 seconds instead of 15 until a normal turn.
		_playing = false;
		_currTime = 0;

		Player player = PlayerManager.GetPlayerByIndex(PlayerManager.GetCurrentPlayerIndex());
		player.exceededTimer = _exceededTime ? ++player.exceededTimer : 0;
		player.currRoundTime = (player.exceededTimer >= 3) ? _penaltyRoundTime : _nextRoundTime;
		_exceededTime = false;

		// A pending Reverse sends play to the previous index instead of the next.
		int nextPlayerIndex = (_currentFunctions.Any(x => x.FunctionType == FunctionType.Reverse)) ? PlayerManager.GetPreviousPlayerIndex() : PlayerManager.GetNextPlayerIndex();

		PlayerManager.SetCurrentPlayerIndex(nextPlayerIndex);
	}

	//functions life
	private void DecreaseFunctionsLife()
	{
		// Walks the list backwards, so a removal does not shift entries still to be visited.
		// LifeTime -1 is never aged. An effect at 0 or below is removed, and any other effect has
		// ReduceLife called, so removal happens on the check after it reaches 0.
		if(_currentFunctions.Count > 0)
		{
			for (int i = _currentFunctions.Count - 1; i >= 0; i--)
			{
				Debug.Log(string.Format("@DecreaseFunctionsLife: {0}, actual lifetime: {1}", _currentFunctions[i].FunctionType, _currentFunctions[i].LifeTime));
				if(_currentFunctions[i].LifeTime != -1)
				{
					if(_currentFunctions[i].LifeTime <= 0)
					{
						RemoveFunction(_currentFunctions[i]);
					}
					else
					{
						_currentFunctions[i].ReduceLife();
					}
				}
			}
		}
	}
	/// <summary>
	/// Removing the last effect also clears the demand text and effect icon on all clients.
	/// </summary>
	private void RemoveFunction(CardFunction function)
	{
		Debug.Log(string.Format("@RemoveFunction: {0}", function.FunctionType));
		_currentFunctions.Remove(function);
		if(_currentFunctions.Count < 1)
		{
			UIManager.Instance.photonView.RPC("RpcClearDemandText", PhotonTargets.AllViaServer);
			UIManager.Instance.photonView.RPC("RpcClearFunctionIcon", PhotonTargets.AllViaServer);
		}
	}
	/// <summary>
	/// Appends a Clone of each card function. It then shows an icon for the first effect with a
	/// count: the Draw card count if a Draw is present, else the SkipTurn turns, else 0.
	/// </summary>
	private void SetCardFunctions(List<CardFunction> functions)
	{
		foreach (var function in functions)
		{
			_currentFunctions.Add(function.Clone());
		}
		if(_currentFunctions.Count > 0)
		{
			int howMuch = 0;

			if(_currentFunctions.Any(x => x.FunctionType == FunctionType.Draw))
			{
				howMuch = ((Draw)_currentFunctions.Find(x => x.FunctionType == FunctionType.Draw)).HowManyCards;
			}
			else if(_currentFunctions.Any(x => x.FunctionType == FunctionType.SkipTurn))
			{
				howMuch = ((SkipTurn)_currentFunctions.Find(x => x.FunctionType == FunctionType.SkipTurn)).HowManyTurns;
			}
			
			UIManager.Instance.photonView.RPC("RpcShowFunctionIcon", PhotonTargets.AllViaServer, _currentFunctions[0].FunctionType, howMuch);
		}
	}
	private void ClearAllFunctions()
	{
		// Sends the clearing RPCs only when there is something to clear.
		if(_currentFunctions.Count > 0)
		{
			UIManager.Instance.photonView.RPC("RpcClearDemandText", PhotonTargets.AllViaServer);
			UIManager.Instance.photonView.RPC("RpcClearFunctionIcon", PhotonTargets.AllViaServer);
			_currentFunctions.Clear();
		}
	}

    //cpu logic methods
    private IEnumerator SimulateCpu(byte id)
	{
		// Scans the hand in order and plays the first playable card that CpuLogic agrees to. In
		// tutorials, only the scripted card for this seat is played, and only if it is in the
		// hand. If nothing is played, CpuNoPlayableCard takes over.
		Player cpu = PlayerManager.GetPlayerById(id);

		for (int i = 0; i < cpu.CardsInHand.Count; i++)
		{
			if (GameRulesController.CardCanBePlayed(cpu.CardsInHand[i], _onlySameRank, _discardPile.Peek(), _currentFunctions))
			{
                Card playableCard = cpu.CardsInHand[i];
                Debug.Log(string.Format("Cpu has card to play: {0}:{1}", playableCard.Rank, playableCard.Suit));

                if(GameManager.CurrGame.Type == GameType.TUTORIAL)
				{
					if(cpu.CardsInHand.Contains(GameTutorialManager.Instance.PeekCard(cpu.Object.SlotId)))
					{
	                    yield return StartCoroutine(CpuPlayWithCard(cpu.Object.Id, GameTutorialManager.Instance.GetCard(cpu.Object.SlotId), false));
	                    yield break;
	                }
                }
                else if (_cpuLogic.ShouldUseCard(cpu, playableCard, _currentFunctions, _onlySameRank))
				{
					yield return StartCoroutine(CpuPlayWithCard(cpu.Object.Id, playableCard, true));
					yield break;
				}
			}
		}

		yield return StartCoroutine(CpuNoPlayableCard(cpu));
	}

	private IEnumerator CpuNoPlayableCard(Player cpu)
	{
		// Makes the same choices as a human without a play: wait out a SkipTurn, or draw one card
		// and play it if possible (never in tutorials). Under Draw the remaining HowManyCards - 1
		// cards are drawn and the effect is cleared.
		if (_currentFunctions.Any(x => x.FunctionType == FunctionType.SkipTurn))
		{
			SkipTurn skipTurnFunction = (SkipTurn)_currentFunctions.Find(x => x.FunctionType == FunctionType.SkipTurn);
			cpu.WaitTurns = skipTurnFunction.HowManyTurns;
			UIManager.Instance.photonView.RPC("RpcShowPanelWaiting", PhotonTargets.AllViaServer, cpu.Object.Id, true, cpu.WaitTurns);
			ClearAllFunctions();
			yield return new WaitForSeconds(_waitForFunctionAnimation);
		}
		else if (CanGetFromDeck())
		{
			if (_cardDeck.Count <= 0)
			{
				yield return StartCoroutine(GetCardsFromPileForDeck());
			}
			Card newCard = GetCardFromDeck();
			yield return StartCoroutine(AddCardToPlayerCoroutine(cpu.Object.Id, newCard, UIManager.CardMoveAnimTime));
			float waitTime = 0.15f;
			yield return new WaitForSeconds(waitTime);

			if (GameRulesController.CardCanBePlayed(newCard, _onlySameRank, _discardPile.Peek(), _currentFunctions) && GameManager.CurrGame.Type != GameType.TUTORIAL)
			{
				yield return StartCoroutine(CpuPlayWithCard(cpu.Object.Id, newCard, false));
			}
			else if (_currentFunctions.Any(x => x.FunctionType == FunctionType.Draw))
			{				
				Draw pickUpFunction = (Draw)_currentFunctions.Find(x => x.FunctionType == FunctionType.Draw);
				UIManager.Instance.photonView.RPC("RpcPlayAnimation", PhotonTargets.AllViaServer, AvatarAnimController.Animations.Sad, cpu.Object.Id);

				List<Card> cards = new List<Card>();
				for (int i = 0; i < pickUpFunction.HowManyCards - 1; i++)
				{
					if (CanGetFromDeck())
					{
						if (_cardDeck.Count <= 0)
						{
							yield return StartCoroutine(GetCardsFromPileForDeck());
						}
						cards.Add(GetCardFromDeck());
					}
				}
				if (cards.Count > 0)
				{
					yield return new WaitForSeconds(_waitForFunctionAnimation);
					yield return StartCoroutine(AddCardsToPlayerCoroutine(PlayerManager.GetCurrentPlayerId(), cards, UIManager.CardMoveAnimTime, UIManager.CardWaitAnimTime));
				}
				ClearAllFunctions();
			}
		}
	}

	private IEnumerator CpuPlayWithCard(byte id, Card card, bool useCarriage)
	{
		// Plays the card, then may chain every same-rank card. Chaining is allowed if the card has
		// no functions, or if every card in hand has a first function of the same type as the
		// card's first function. After a chain, the demand step below is skipped.
		Player cpu = PlayerManager.GetPlayerById(id);
        yield return StartCoroutine(PlayCardCoroutine(card, id));

		if (card.GetCardFunctions().Count == 0 || cpu.CardsInHand.All(x => x.GetCardFunctions().Count > 0 && x.GetCardFunctions()[0].FunctionType == card._functions[0].FunctionType))
		{
			if (useCarriage && HasMoreCardWithSameRank(card, id))
			{
				Debug.Log("Use carriege! " + card.Rank);
				var cardsWithRank = GetCardsWithSameRank(card, id);
				foreach (Card playableCard in cardsWithRank)
                {
                    yield return StartCoroutine(PlayCardCoroutine(playableCard, id));
                }
				yield break;
			}
		}
		Debug.Log("Not use carriege... " + card.Rank);
		// For a demand card, CpuLogic chooses the suit or rank, and the pending entry is replaced
		// in place.
		if (card.GetCardFunctions().Any(x => x.FunctionType == FunctionType.DemandSuit))
		{
			Suit suit = _cpuLogic.GetSuitDemand(id, _currentFunctions);
			if (suit != Suit.ALL)
			{
				// A computer demand of Suit.ALL means no demand, so the effect is dropped. The
				// demand lasts one turn per active player.
				_currentFunctions[_currentFunctions.FindIndex(x => x.FunctionType == FunctionType.DemandSuit)] = new DemandSuit(suit, PlayerManager.HowManyActivePlayers());
				UIManager.Instance.photonView.RPC("RpcSetDemandSuitIcon", PhotonTargets.AllViaServer, suit);
			}
			else
			{
				ClearAllFunctions();
				yield return new WaitForSeconds(_waitForFunctionAnimation);
			}
		}
		else if (card.GetCardFunctions().Any(x => x.FunctionType == FunctionType.DemandRank))
		{
			Rank rank = _cpuLogic.GetRankDemand(id);
			if (rank != Rank.NONE)
			{
				_currentFunctions[_currentFunctions.FindIndex(x => x.FunctionType == FunctionType.DemandRank)] = new DemandRank(rank, PlayerManager.HowManyActivePlayers());
				UIManager.Instance.photonView.RPC("RpcSetDemandRankIcon", PhotonTargets.AllViaServer, rank);
			}
			else
			{
				ClearAllFunctions();
				yield return new WaitForSeconds(_waitForFunctionAnimation);
			}
		}
	}

	private bool HasMoreCardWithSameRank(Card card, byte id)
	{
        // Reads the hand after PlayCard has taken the played card out.
        return PlayerManager.GetPlayerById(id).CardsInHand.Any(x => x.Rank == card.Rank);
	}

	private List<Card> GetCardsWithSameRank(Card card, byte id)
	{
		return PlayerManager.GetPlayerById(id).CardsInHand.Where(x => x.Rank == card.Rank).ToList();
	}

	private bool HasCardToPlay(byte id)
	{
		// True if any card in hand passes CardCanBePlayed against the pile top, the pending
		// effects and the same-rank restriction.
		return PlayerManager.GetPlayerById(id).CardsInHand.Any(x => GameRulesController.CardCanBePlayed(x, _onlySameRank, _discardPile.Peek(), _currentFunctions));
	}

	private Card MatchCardInHand(byte id, Rank rank, Suit suit)
	{
		// Returns the first card matching both rank and suit, or null.
		List<Card> cards = PlayerManager.GetPlayerById(id).CardsInHand;
		foreach (Card card in cards)
		{
			if (rank == card.Rank && suit == card.Suit)
			{
				return card;
			}
		}
		return null;
	}

    private void RemoveCardFromPlayer(byte id, Card card)
    {
        PlayerManager.GetPlayerById(id).RemoveCard(card);
    }

	public static void PutCard(byte id, Rank rank, Suit suit)
	{
		// A playable card becomes _currentCard and sets _putButton for GameLoop. Otherwise only
		// the owner's client is told to move the card back, and an error sound plays.
		Card card = Instance.MatchCardInHand(id, rank, suit);
        Debug.Log("On card button");
		if (GameRulesController.CardCanBePlayed(card, Instance._onlySameRank, Instance._discardPile.Peek(), Instance._currentFunctions))
			{
				Instance._currentCard = card;
				Instance._putButton = true;
			}
            else
            {
                var playerConnection = PhotonPlayer.Find(PlayerManager.GetPlayerById(id).Object.photonView.owner.ID);
                UIManager.Instance.photonView.RPC("TargetRpcUIBackCardToPlayer", playerConnection, id, rank, suit, 0.1f);
                AudioManager.PlaySound(Sounds.Error);
            }
    }

	public static void OnGetCardButtonClick()
	{
		Debug.Log("Get card from deck button");
		Instance._getButton = true;
	}

    public static void OnSkipAnimationClick()
    {
        Debug.Log("On skip animation");
        Instance._skipAnimation = true;
    }

	public static void OnAcceptButtonClick()
	{
        AudioManager.PlaySound(Sounds.Click);
		Debug.Log("@Gameplay: On accept button");
		Instance._acceptButton = true;
	}

	public static void OnSuitRequestButtonClick(Suit suit)
	{
		Debug.Log("Suit request send : " + suit);
		
		UIManager.Instance.photonView.RPC("RpcSetDemandSuitIcon", PhotonTargets.AllViaServer, suit);
		// Stores the chosen suit by replacing the pending DemandSuit entry in place, then signals
		// GameLoop's demand step through _requestButton.
		Instance._currentFunctions[Instance._currentFunctions.FindIndex(x => x.FunctionType == FunctionType.DemandSuit)] = new DemandSuit(suit, PlayerManager.HowManyActivePlayers());

		Instance._requestButton = true;
	}

	public static void OnRankRequestButtonClick(Rank rank)
	{
		UIManager.Instance.photonView.RPC("RpcSetDemandRankIcon", PhotonTargets.AllViaServer, rank);
		// Same as the suit request, for DemandRank.
		Instance._currentFunctions[Instance._currentFunctions.FindIndex(x => x.FunctionType == FunctionType.DemandRank)] = new DemandRank(rank, PlayerManager.HowManyActivePlayers());

		Instance._requestButton = true;
	}

	private Card GetCardFromDeck()
	{
		return _cardDeck.Dequeue();
	}

	private bool CanGetFromDeck()
	{
		// A draw is possible while the deck has cards or the pile holds more than its top card,
		// which GetCardsFromPileForDeck keeps.
		int limit = 1;
		if (_cardDeck.Count > 0 || _discardPile.Count > limit)
		{
			return true;
		}
		Debug.LogWarning("There is any card on deck!");
		return false;
	}

	private IEnumerator GetCardsFromPileForDeck()
	{
		// Keeps the top pile card, moves every other card to the deck one by one with 0.14 s moves
		// started 0.0625 s apart, then shuffles the deck and puts the top card back on its own.
		Card topCard = _discardPile.Pop();

		float moveTime = 0.14f;
		float waitTime = 0.0625f;

		foreach (Card card in _discardPile)
		{
			_cardDeck.Enqueue(card);
			UIManager.Instance.photonView.RPC("RpcUIAddToDeck", PhotonTargets.AllViaServer, card.Rank, card.Suit, moveTime);
			AudioManager.PlaySound(Sounds.GetCard);

			yield return WaitForAnimation(waitTime);
		}
		yield return WaitForAnimation(moveTime);

		_discardPile.Clear();
		_cardDeck = _cardDeck.Shuffle();
		_discardPile.Push(topCard);
	}

	private IEnumerator WaitForAnimation(float overTime)
	{
		// Pauses Update's timer for overTime, then moves the turn start later by the same amount.
		// Example: a 0.6 s wait that begins at 5 s elapsed still shows 5 s elapsed once it ends.
		_waitForAnimation = true;
		yield return new WaitForSeconds(overTime);
		_startTime += overTime; //hack for ignoring waiting
		_waitForAnimation = false;
	}

	private IEnumerator AddCardToPlayerCoroutine(byte id, Card card, float animTime, bool playSound = true, bool wait = true)
	{
        // Adds the card to the player's hand and tells every client to animate it and refresh the
        // count. Passing wait as false lets callers start several of these at once.
        if(playSound)
        {
            AudioManager.PlaySound(Sounds.GetCard);
        }

		PlayerManager.GetPlayerById(id).AddCard(card);
		UIManager.Instance.photonView.RPC("RpcUIAddCardToPlayer", PhotonTargets.AllViaServer, id, card.Rank, card.Suit, animTime);
        UIManager.Instance.photonView.RPC("RpcUIRefreshCardsCount", PhotonTargets.AllViaServer, id, PlayerManager.GetPlayerById(id).CardsInHand.Count);
        if (wait)
            yield return WaitForAnimation(animTime);
	}

	private IEnumerator AddCardsToPlayerCoroutine(byte id, List<Card> cardsToAdd, float animTime, float waitTime = UIManager.CardWaitAnimTime)
	{
		for (int i = 0; i < cardsToAdd.Count; i++)
		{
			if(_skipAnimation)
			{
				if(animTime > 0.0f || waitTime > 0.0f)
				{
					waitTime = animTime = 0.0f;
				}
			}
			// Cards move on their own coroutines, started waitTime apart, so animations overlap.
			// The final wait covers the last card's move. Only this loop's waits pause the turn
			// clock, since the cards' moves overlap them. Skipping sets both times to zero, and
			// the sound is muted.
			StartCoroutine(AddCardToPlayerCoroutine(PlayerManager.GetPlayerById(id).Object.Id, cardsToAdd[i], animTime, animTime > 0.0f, false));
			
			yield return WaitForAnimation(waitTime);
		}
		yield return WaitForAnimation(animTime);
	}

	private IEnumerator MoveFromDeckToDiscardCoroutine(Card card)
	{
		// Moves the card from the deck onto the pile without applying its effects.
		AudioManager.PlaySound(Sounds.PutCard);
		_discardPile.Push(card);
		UIManager.Instance.photonView.RPC("RpcUIMoveFromDeckToDiscard", PhotonTargets.AllViaServer, card.Rank, card.Suit);

		yield return WaitForAnimation(UIManager.CardMoveAnimTime);
	}

	private IEnumerator MoveFromHandToDiscardCoroutine(byte playerId, Card card)
	{
        
		_discardPile.Push(card);
        UIManager.Instance.photonView.RPC("RpcUIMoveFromHandToDiscard", PhotonTargets.AllViaServer, playerId, card.Rank, card.Suit);

		yield return WaitForAnimation(UIManager.CardMoveAnimTime);
	}

	private IEnumerator PlayCardCoroutine(Card card, byte id)
	{

        // Every card play passes through here: pile push and animation, the tutorial PLAY step,
        // then PlayCard for hand removal, finish checks and effects.
        AudioManager.PlaySound(Sounds.PutCard);
		yield return StartCoroutine(MoveFromHandToDiscardCoroutine(id, card));

        yield return SetGameState(GameState.PLAY);
        yield return StartCoroutine(PlayCard(card, id));
	}

	private IEnumerator PlayCard(Card card, byte id)
	{
        Debug.Log(string.Format("{0} play with: {1} / {2} / functions count: {3}, Time: {4}", PlayerManager.GetPlayerById(id).Object.PlayerName, card.Rank, card.Suit, card.GetCardFunctions().Count, Time.time));

        Instance.RemoveCardFromPlayer(id, card);
        UIManager.Instance.photonView.RPC("RpcUIRefreshCardsCount", PhotonTargets.AllViaServer, id, PlayerManager.GetPlayerById(id).CardsInHand.Count);

        // An empty hand ends this player's game. If that also ends the match, either lives are
        // spent and a new deal starts, or the final result is shown.
        if (!HasAnyCardsLeft(id))
		{
            Debug.Log(string.Format("Player Finished | id: {0} ", id));
            PlayerManager.PlayerEnd(id);
			UIManager.Instance.photonView.RPC("RpcSetPanelTransparency", PhotonTargets.AllViaServer, id, false);

            if (CheckIfEndOfGame())
            {
				if(CheckIfFinished(id))
				{
					Debug.Log("Game end");
					yield return new WaitForSeconds(0.5f);
                    yield return SetGameState(GameState.FINISH);
                    // In campaign, if the local player still holds cards and owns lifesavers, they
                    // may spend one to replay, and declining ends the game. The count replaces the
                    // $ in the prompt text.
                    if(GameManager.CurrGame.Type == GameType.CAMPAIGN && 
                        !(PlayerManager.GetPlayerById(PlayerManager.GetLocalPlayer().Id).CardsInHand.Count <= 0) &&
                        ProfileManager.GetCurrentProfile().LifeSaver > 0
                    )
                    {
                        yield return new WaitForSeconds(_waitForFunctionAnimation);


                        string lrString = UIStrings.LIFESAVER_USE;
                        lrString = lrString.Replace("$", ProfileManager.GetCurrentProfile().LifeSaver.ToString());
                        
                        Singleton<PopUpManager>.Instance.ShowConfirm(
                            UIStrings.LIFESAVER_TITLE,
                            lrString,
                            () => { HotReset(true); },
                            EndGame);
                        yield break;
                    } 

					EndGame();
				}
				else
				{
					// Other players had extra lives left, so the match goes on with a new deal.
					HotReset();
				}
				yield break;
            }

            UIManager.Instance.photonView.RPC("RpcPlayAnimation", PhotonTargets.AllViaServer, AvatarAnimController.Animations.Jump, id);
        }

        // Effect types that are both in force and on the played card stack. The card's effects
        // replace the list, and each shared type absorbs the old one through SumFunctions. Old
        // effects of other types are dropped.
        List<FunctionType> duplicates = _currentFunctions.Select(x => x.FunctionType).ToList().Intersect(card.GetCardFunctions().Select(x=>x.FunctionType).ToList()).ToList();

		if(duplicates.Count > 0)
		{
			List<CardFunction> previousFunctions = new List<CardFunction>(_currentFunctions);
			_currentFunctions.Clear();
			SetCardFunctions(card.GetCardFunctions());
			yield return WaitForAnimation(_waitForFunctionAnimation);
			foreach (var functionType in duplicates)
			{
				_currentFunctions.Find(x => x.FunctionType == functionType).SumFunctions(previousFunctions.Find(x => x.FunctionType == functionType));

                if (_currentFunctions.Any(x => x.FunctionType == FunctionType.Draw))
                {
                    UIManager.Instance.photonView.RPC("RpcSumFunctionIcon", PhotonTargets.AllViaServer, ((Draw)_currentFunctions.Find(x => x.FunctionType == FunctionType.Draw)).HowManyCards);
                }
                else if (_currentFunctions.Any(x => x.FunctionType == FunctionType.SkipTurn))
                {
                    UIManager.Instance.photonView.RPC("RpcSumFunctionIcon", PhotonTargets.AllViaServer, ((SkipTurn)_currentFunctions.Find(x => x.FunctionType == FunctionType.SkipTurn)).HowManyTurns);
                }
            }
        }
		else
		{
			// Otherwise any played card ends every pending effect, even a plain card, and brings
			// in its own.
			if(_currentFunctions.Count > 0)
			{
				ClearAllFunctions();
				yield return WaitForAnimation(_waitForFunctionAnimation);
			}
			if (card.GetCardFunctions().Count > 0)
			{
				SetCardFunctions(card.GetCardFunctions());
				yield return WaitForAnimation(_waitForFunctionAnimation);
			}
		}
		if(_currentFunctions.Count > 0)
		{
			Debug.Log("Current main function is : " + _currentFunctions[0].ToString() + ", Time: " + Time.time);
		}
	}

	public bool CheckIfFinished(byte id){
		// Each player other than id who has extra lives loses one, and any such loss makes the
		// result false, which means a new deal. Example: opponents with 1 and 0 lives: the first
		// drops to 0 and false is returned, and at the next finish true is returned.
		UIManager.Instance.photonView.RPC("TargetRpcShowAcceptButton", PhotonTargets.AllViaServer, false);
        bool result = true;
		foreach(Player player in PlayerManager.GetAllPlayers()) {
			if(PlayerManager.GetPlayerById(id) != player) {
				if(player.Object.ExtraLives > 0) {
					player.Object.ExtraLives--;
					UIManager.Instance.photonView.RPC("RpcRefreshLivesCount", PhotonTargets.AllViaServer, player.Object.Id, player.Object.ExtraLives);
					result = false;
				}
			}
		}
        return result;
	}

    private bool HasAnyCardsLeft(byte id)
    {
        return PlayerManager.GetPlayerById(id).CardsInHand.Count > 0 ? true : false;
    }

    private bool CheckIfEndOfGame()
	{
        // The match ends when no human is active or at most one player is left.
        if (!PlayerManager.AnyHumanPlayerActive() || PlayerManager.HowManyActivePlayers() <= 1)
        {
            return true;
        }
        return false;
	}

	private void EndGame()
	{
        // Marks each still-active player as ended before the scoreboard is read, records timing
        // and rounds, and sends ids and scores in scoreboard order.
        _playing = false;
        _waitForAnimation = false;

        List<Player> lastPlayers = PlayerManager.GetAllPlayers();
        for (int i = 0; i < lastPlayers.Count; i++)
        {
            if (lastPlayers[i].Active)
            {
                PlayerManager.PlayerEnd(lastPlayers[i].Object.Id);
            }
        }
        _statistics.EndTime = Time.realtimeSinceStartup;
        _statistics.GameTime = _statistics.EndTime - _statistics.StartTime;
        _statistics.Rounds = _currRound;

        List<Player> scoreboard = PlayerManager.GetScoreboard();

        byte[] ids = scoreboard.Select(x => x.Object.Id).ToArray();
        int[] scores = scoreboard.Select(x => x.Score).ToArray();

        UIManager.Instance.photonView.RPC("RpcFinishGame", PhotonTargets.AllViaServer, scores, ids, _statistics.GameTime, _statistics.Rounds, _statistics.Draws);
        StopAllCoroutines();
    }

	public static void Restart(bool resetLives = false)
	{
		// Clears the table and starts a new game. Computer players are marked ready because
		// StartGameCoroutine waits for every player, and resetLives also restores extra lives on
		// all clients.
		Instance.Clear();
		PlayerManager.GetAllPlayers().ForEach(x => 
		{
			if(!x.Object.Human) x.Object.Ready = true;
			if(resetLives) {
				x.ResetLives();
				UIManager.Instance.photonView.RPC("RpcRestartLivesCount", PhotonTargets.AllViaServer, x.Object.Id, x.Object.ExtraLives);
			}
		});
		Instance.StartNewGame();
	}

	private void Clear()
	{
		// Stops all coroutines, empties the piles, hands, flags and effects, and builds a fresh
		// ordered deck that StartNewGame shuffles later.
		StopAllCoroutines();

		_cardDeck.Clear();
		_discardPile.Clear();
		_acceptButton = false;
		_getButton = false;
		_putButton = false;
		_requestButton = false;
		_onlySameRank = false;

		for (int i = 0; i < PlayerManager.HowManyPlayers(); i++)
		{
			PlayerManager.ResetPlayerCardsByIndex(i);
		}

		_currentFunctions.Clear();
		_currGameState = GameState.NONE;
		_currRound = 0;
		_statistics = null;
		_cardDeck = CreateDeck();
	}

	private Queue<Card> CreateDeck()
	{
		// Thirteen ranks by four suits in rank order, 52 cards, built from enum values 0 to 12 and
		// 0 to 3. The deck is not shuffled here.
		Queue<Card> deck = new Queue<Card>();
		for (int i = 0; i < 13; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				deck.Enqueue(new Card((Rank)i, (Suit)j));
			}
		}
		return deck;
	}

    public override void OnPhotonPlayerConnected(PhotonPlayer otherPlayer)
    {
        base.OnPhotonPlayerConnected(otherPlayer);
        Debug.Log("@OnPhotonPlayerConnected " + otherPlayer.UserId);
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        base.OnPhotonPlayerDisconnected(otherPlayer);
        Debug.Log("@OnPhotonPlayerDisonnected " + otherPlayer.UserId);
        // The leaving player is found by matching player name to the Photon nickname, then
        // removed, and the waiting count is updated for everyone.
        Player disconnectedPlayer = PlayerManager.GetAllPlayers().Find(x => x.Object.PlayerName == otherPlayer.NickName);
        PlayerManager.RemovePlayer(disconnectedPlayer);
        UIManager.Instance.photonView.RPC("RpcWaitPanelUpdate", PhotonTargets.AllBuffered, PlayerManager.HowManyReadyPlayers(), PhotonNetwork.room.MaxPlayers);
    }

    public override void OnDisconnectedFromPhoton()
    {
        base.OnDisconnectedFromPhoton();
        // Losing the connection stops the game and destroys this object at once.
        StopAllCoroutines();
        DestroyImmediate(gameObject);
    }

	public static void RegisterPlayer(PlayerObject player)
	{
		// Adds the player and updates the ready count on all clients, buffered so late joiners
		// receive it.
		PlayerManager.RegisterPlayer(player);
		UIManager.Instance.photonView.RPC("RpcWaitPanelUpdate", PhotonTargets.AllBuffered, PlayerManager.HowManyReadyPlayers(), PhotonNetwork.room.MaxPlayers);
	}

    public static void OnBoosterClick(BoosterType type)
    {
        // The Skip booster ends GameLoop's wait for input, so the turn passes without a play or a
        // draw. Peek only logs.
        switch (type)
        {
            case BoosterType.Peek:
                Debug.Log("Peek booster");
                break;
            
            case BoosterType.Skip:
                Instance._skipBooster = true;
                break;
            
            default:
                break;
        }
    }

	public static void OnTestClick()
	{
		// Runs the same finish decision as PlayCard for the local player: spend lives and redeal,
		// or end the game.
		if(Instance.CheckIfFinished(PlayerManager.GetLocalPlayer().Id))
        {
            Debug.Log("End");
            Instance.EndGame();
        }
        else
		{
            Instance.HotReset();
        }
    }
}
