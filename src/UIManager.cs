/*
 * Drives the on-screen card table for one match as a single scene instance: Photon RPCs update
 * seat panels, the deck, the discard pile, demand and function icons, the timer and the waiting
 * panel on each client. Local button handlers pass input to the local PlayerObject, which sends
 * command RPCs to the master client. RpcSetupPanels must run before most other calls, because it
 * fills the player list and picks the local player that hand, button and indicator methods look
 * up. At match end, RpcFinishGame records statistics, stars, rewards and quest progress, shows the
 * scoreboard and reports to PlayFab. The restart and exit paths may show an ad first, then reset
 * the board or disconnect and load the Menu level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Reached through Instance. Methods that touch the local hand go through _localPlayer, which stays
/// null until RpcSetupPanels runs.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class UIManager : Photon.PunBehaviour
{
    /// <summary>
    /// Set in OnEnable. A second enabled copy destroys its own GameObject and leaves the first
    /// instance registered.
    /// </summary>
    private static UIManager _instance;
    /// <summary>
    /// Seat panels. RpcSetupPanels indexes them by slot number; everything else searches them by
    /// PlayerId.
    /// </summary>
    public List<Panel> _panels;
    /// <summary>
    /// Index 1 is used for hard, non-tutorial games and index 0 otherwise, so at least two colours
    /// are needed.
    /// </summary>
    [SerializeField] private Color[] _bgColors;
    [SerializeField] private Image _background;
    [SerializeField] private DiscardPile _discardPile;
    [SerializeField] public Deck _deck;
    [SerializeField] MessageBox MessageBoxTool;
    [SerializeField] RankDemandPanel RankDemandPanel;
    [SerializeField] SuitDemandPanel SuitDemandPanel;
    [SerializeField] ScrWinner WinnerBoard;
    [SerializeField] DemandIcon DemandIcon;
    [SerializeField] Button AcceptButton;
    public Transform TempCardsContainer;
    [SerializeField] Timer _timer;
    [SerializeField] Scrollbar Scrollbar;
    [SerializeField] WaitForOthersPanel WaitForOthersPanel;
    [SerializeField] List<Image> _narrows;
    [SerializeField] FunctionIconUI _functionIconUI;
    [SerializeField] CanvasGroup _gameBoard;
    [SerializeField] private Button _settingsBtn;
    [SerializeField] private Button _skipAnimationBtn;
    [SerializeField] private BoostersPanel _boosterPanel;
    [SerializeField] private EncouragementMessages _encouragementMessages;

    #region Animation Const

    /// <summary>
    /// Duration for moves from the deck or a hand onto the discard pile; RPCs that add cards to
    /// hands or the deck take their time from the caller.
    /// </summary>
    public const float CardMoveAnimTime = 0.35f;
    public const float CardWaitAnimTime = 0.25f;

    #endregion Animation Const

    

    /// <summary>
    /// The player whose photon view is owned here and is human, chosen in RpcSetupPanels.
    /// </summary>
    private PlayerObject _localPlayer;
    /// <summary>
    /// Kept so that cards arriving later in the local hand are sorted with the last choice made in
    /// OnSortClick.
    /// </summary>
    private SortingType _sortingType = SortingType.ByRank;
    /// <summary>
    /// Set when the player quits an unfinished match; it makes CheckForAd return false so no ad is
    /// shown on that exit.
    /// </summary>
    private bool _hotQuit;
    /// <summary>
    /// Every PlayerObject in the scene, found by RpcSetupPanels; scoreboard names, avatars and
    /// indicator resets read from it.
    /// </summary>
    private List<PlayerObject> _playersList = new List<PlayerObject>();

    /// <summary>
    /// Keeps the opponent-left popup from being shown more than once.
    /// </summary>
    private bool leaving = false;
    /// <summary>
    /// Counts OnTestClick presses until the request is sent.
    /// </summary>
    private int _clickCnt = 0;

    public UIManager()
    {
    }

    public static UIManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The singleton claim runs on every enable, so a duplicate removes itself whenever it is
    /// enabled while another instance is registered.
    /// </summary>
    public void OnEnable()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    /// <summary>
    /// Reads GameManager.CurrGame, so a current game must exist when this scene starts. The deck
    /// and accept controls start disabled until RPCs turn them on.
    /// </summary>
    private void Start()
    {
        TopPanel.Instance.Hide();

        _background.color = GameManager.CurrGame.Difficulty == Difficulty.Hard && GameManager.CurrGame.Type != GameType.TUTORIAL ? _bgColors[1] : _bgColors[0];
    
        WinnerBoard.Init();
        RankDemandPanel.Init();
        SuitDemandPanel.Init();
        EnableGetCardButton(false);
        ShowAcceptButton(false);
        _timer.Hide();

        GameTutorialManager.Instance.Init();

        _deck.CreateDeckUI();

        _settingsBtn.gameObject.SetActive(GameManager.CurrGame.Type != GameType.TUTORIAL);
    }

    /// <summary>
    /// Maps a slider value in 0..1 to a rotation of the local hand around StartAngle: 0.5 leaves it
    /// at StartAngle and the ends add or subtract half the spread.
    /// </summary>
    public void OnSlide(float val)
    {
        var playerSlot = GetPlayerSlotById(_localPlayer.Id);
        var handLayout = (RadialLayout) playerSlot.PlayerHandLayout;

        // The offset step shrinks as the hand gets more cards, spanning maxfOffsetAngle down
        // to minfOffsetAngle over 51 steps; at 51 cards it equals minfOffsetAngle.
        var offset = handLayout.maxfOffsetAngle -
                     handLayout.transform.childCount * ((handLayout.maxfOffsetAngle - handLayout.minfOffsetAngle) / 51f);
        // Total spread grows with the panel's card count. For example, an offset of 2 with 10
        // cards gives 20, so the slider ends turn the hand by plus or minus 10.
        var multipliedOffset = offset * playerSlot.GetCardsCount();
        // Centres the value on zero, giving a range of -0.5 to 0.5.
        val -= 0.5f;

        if (val > 0)
        {
            handLayout.CurrentAngle = handLayout.StartAngle + (val * multipliedOffset);
        }
        else
        {
            // The sign is flipped and subtracted, so both branches come to StartAngle plus the
            // centred value times the spread.
            val = -val;
            handLayout.CurrentAngle = handLayout.StartAngle - (val * multipliedOffset);
        }

        // Makes the radial layout place the cards at the new angle this frame instead of waiting
        // for the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(handLayout.GetComponent<RectTransform>());
    }
    
    

    /// <summary>
    /// Only the "st" room property is handled. Its value is cast to int and passed to the timer, so
    /// each client's timer follows the shared room state.
    /// </summary>
    public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        base.OnPhotonCustomRoomPropertiesChanged(propertiesThatChanged);
        if (propertiesThatChanged.ContainsKey("st"))
        {
            _timer.SetTimer((int)propertiesThatChanged["st"]);
        }
    }

    /// <summary>
    /// Linear search by PlayerId. It returns null when no panel carries that id.
    /// </summary>
    public Panel GetPlayerSlotById(int playerId)
    {
        return _panels.Find(x => x.PlayerId == playerId);
    }

    public bool CheckDiscardPileContains(CardObject cardObject)
    {
        return _discardPile.CheckIfContains(cardObject.Rank, cardObject.Suit);
    }

    /// <summary>
    /// Waits for the panel's add animation to finish before sorting, so the local hand is re-sorted
    /// once the card has arrived. Other players' panels are never sorted here.
    /// </summary>
    public IEnumerator AddCardToPanelCoroutine(int id, CardObject cardObj, float cardMoveAnimTime)
    {
        bool local = id == _localPlayer.Id;
        
        Panel slot = GetPlayerSlotById(id);
        yield return StartCoroutine(slot.AddCardObjectCoroutine(cardObj, cardMoveAnimTime, local));
        if (local)
        {
            slot.SortCards(_sortingType);
        }
    }

    /// <summary>
    /// Every panel gets the new count. For the local player, six or fewer cards hide the scrollbar
    /// and snap the hand back to 90 degrees; seven or more show the scrollbar so OnSlide can turn
    /// the hand.
    /// </summary>
    [PunRPC]
    public void RpcUIRefreshCardsCount(byte id, int number)
    {
        var panel = GetPlayerSlotById(id);
        panel.SetCardsCount(number);
        if (_localPlayer.Id == id)
        {
            if (panel.GetCardsCount() <= 6)
            {
                RadialLayout playerHandLayout = (RadialLayout) panel.PlayerHandLayout;
                Scrollbar.gameObject.SetActive(false);
                // Rebuilds only when the angle actually changes, which avoids a forced layout pass
                // on every count update.
                if (playerHandLayout != null && playerHandLayout.CurrentAngle != 90f)
                {
                    playerHandLayout.CurrentAngle = 90f;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(playerHandLayout
                        .GetComponent<RectTransform>());
                }
                return;
            }
            Scrollbar.gameObject.SetActive(true);
        }
        
    }
    
    public void SetMessageOnBox(string text)
    {
        MessageBoxTool.OnSetMessage(text);
    }

    public void ShowPanelIndicator(int id, bool val)
    {
        GetPlayerSlotById(id).ShowIndicator(val);
    }

    [PunRPC]
    public void RpcShowPanelWaiting(byte id, bool visible, int turns)
    {
        var panel = GetPlayerSlotById(id);
        if (visible)
        {
            panel.ShowBlockIcon(turns);
        }
        else
        {
            panel.HideBlockIcon();
        }
    }

    public void ShowDemandSuitPanel(bool visible)
    {
        SuitDemandPanel.Set(visible);
    }

    public void ShowDemandRankPanel(bool visible)
    {
        RankDemandPanel.Set(visible);
    }

    public void ShowFunctionIcon(FunctionType function, int counter)
    {
        _functionIconUI.ShowIcon(function ,counter);
    }

    public void SetFunctionCounter(int counter)
    {
        _functionIconUI.SetFunctionCounter(counter);
    }

    public void UnlockDemandOnRankPanel(Rank rank, bool playAnim = true)
    {
        RankDemandPanel.UnlockDemand(rank, playAnim);
    }

    /// <summary>
    /// Static so that card UI can report a drop without holding a reference; the call goes through
    /// Instance to the local player.
    /// </summary>
    public static void OnCardDrop(Rank rank, Suit suit)
    {
        Instance._localPlayer.OnCardDrop(rank, suit);
    }

    public void EnableGetCardButton(bool enabled)
    {
        Debug.Log("Enabled get card btn? " + enabled);
        _deck.EnableDeck(enabled);
    }

    private void ShowNewCard(Rank rank, Suit suit)
    {
        GetPlayerSlotById(_localPlayer.Id).ShowNewCard(rank, suit);
    }


    public void HighlightGetCardButton(bool enabled)
    {
        _deck.HighlightDeck(enabled);
    }

    /// <summary>
    /// Interactability and the pulsing animation are switched together. The pulse is started with
    /// 0.5f * 7, which is 3.5, and a scale amplitude of 0.3 on both axes.
    /// </summary>
    public void ShowAcceptButton(bool show)
    {
        AcceptButton.interactable = show;
        
        if (show)
        {
            AcceptButton.image.GetComponent<AnimationExtension>().PlayPingPong(0.5f * 7, Vector2.one * 0.3f);
        }
        else
        {
            AcceptButton.image.GetComponent<AnimationExtension>().StopAnimation(AnimationExtension.Animations.PingPong);
        }
    }

    public void EnableCardsInHand(bool enabled)
    {
        GetPlayerSlotById(_localPlayer.Id).EnableCards(enabled);
    }

    public void EnableCardInHand(Rank rank, Suit suit, bool enabled)
    {
        GetPlayerSlotById(_localPlayer.Id).EnableCard(rank, suit, enabled);
    }

    /// <summary>
    /// Runs on each client at match end. Controls are disabled first, then the scoreboard is built,
    /// the match is recorded, quests and rewards are settled, and the result goes to the current
    /// game and to PlayFab.
    /// </summary>
    [PunRPC]
    public void RpcFinishGame(int[] scoreArray, byte[] playersIDArray, float duration, int rounds, int draws)
    {
        DisableUIForAll();
        List<ScoreboardItem> items = new List<ScoreboardItem>();

        // A tutorial played by a profile that already has matches has all scores set to zero
        // before anything is recorded.
        if (GameManager.CurrGame.Type == GameType.TUTORIAL && ProfileManager.GetCurrentProfile().Statistics.MatchCount > 0)
        {
            for (int i = 0; i < scoreArray.Length; i++)
            {
                scoreArray[i] = 0;
            }
        }
        
        // scoreArray and playersIDArray are read in parallel by index, and each id is matched to a
        // PlayerObject in _playersList for its name and avatar.
        for (int i = 0; i < scoreArray.Length; i++)
        {
            items.Add(new ScoreboardItem(playersIDArray[i], _playersList.Find(x => x.Id == playersIDArray[i]).PlayerName, _playersList.Find(x => x.Id == playersIDArray[i]).GetAvatar(), scoreArray[i], playersIDArray[i] == _localPlayer.Id));
        }
        
        int localScore = items.Find(x => x.PlayerId == _localPlayer.Id).Score;
        // The result depends only on whether the local id is first in playersIDArray, not on
        // comparing scores.
        GameResult result = playersIDArray[0] == _localPlayer.Id ? GameResult.Won : GameResult.Lost;
        LocalStatistics newMatchStat = new LocalStatistics()
        {
            Score = localScore,
            Won = result == GameResult.Won,
            GameTime = duration,
            Rounds = rounds,
            Draws = draws,
        };
        // Campaign stars: one for a win, one for fewer than 10 rounds and one for fewer than 15
        // draws. A loss can still earn the last two, for example 8 rounds and 12 draws give 2.
        int stars = 0;
        if (GameManager.CurrGame.Type == GameType.CAMPAIGN)
        {
            if (newMatchStat.Won)
            {
                stars++;

                // Sum of current progress over all of the profile's deck entries.
                int decksProgress = 0;
                for (int i = 0; i < ProfileManager.GetCurrentProfile().DeckProgress.Count; i++)
                {
                    decksProgress += ProfileManager.GetCurrentProfile().DeckProgress[i].Progress.CurrProgress;
                }
            
                // The chance is the inverse of the entry count times the total progress. For
                // example, 2 decks with total progress 5 give 1/10, and the reward branch runs
                // when rand is above 0.9.
                float chance = 1f / (ProfileManager.GetCurrentProfile().DeckProgress.Count * decksProgress);
                float rand = UnityEngine.Random.Range(0f, 1f);

                if (rand > 1 - chance)
                {
                    List<DeckPreset> rewards = new List<DeckPreset>();
                    // Candidates are presets the profile has no entry for, or whose entry is still
                    // below its cap. One of them is picked uniformly and added to the game's
                    // reward list.
                    for (int i = 0; i < (int) DeckPreset.Count; i++)
                    {
                        if (!ProfileManager.GetCurrentProfile().DeckProgress.Any(x => (int) x.Preset == i) || ProfileManager.GetCurrentProfile().DeckProgress.Find(x => (int) x.Preset == i && x.Progress.CurrProgress < x.Progress.Cap) != null)
                        {
                            rewards.Add((DeckPreset)i);
                        }
                    }

                    if (rewards.Count > 0)
                    {
                        GameManager.CurrGame.DeckPresetReward.Add(rewards[UnityEngine.Random.Range(0, rewards.Count)]);
                    }
                }

            }

            if (rounds < 10) stars++;
            if (draws < 15) stars++;
        }
        ProfileManager.GetCurrentProfile().AddMatchStatistics( newMatchStat );

        List<Quest> questProgress = GetQuestProgress(newMatchStat);
        List<QuestType> questTypes = questProgress.Select(x => x.QuestType).ToList();
        
        // Quests returned by GetQuestProgress were below their cap when picked. The ones now at or
        // over their cap are shown as completed.
        List<Quest> viewedQuests = questProgress.Where(x => x.currProgress >= x.cap).ToList();
        TopPanel.Instance.ShowQuestCompleteInfo(viewedQuests);
        
        if (GameManager.CurrGame.Reward != null && GameManager.CurrGame.Reward.Any())
        {
            // Walks backwards so that removals do not shift entries still to be visited. Rewards
            // already in the profile's CostumeProgress are dropped.
            for (int i = GameManager.CurrGame.Reward.Count - 1; i >= 0; i--)
            {
                if (ProfileManager.GetCurrentProfile().CostumeProgress.Contains(GameManager.CurrGame.Reward[i]))
                {
                    GameManager.CurrGame.Reward.Remove(GameManager.CurrGame.Reward[i]);
                }
            }
        }

        Debug.Log($"Score:{newMatchStat.Score}, Won: {newMatchStat.Won}, GameTime: {newMatchStat.GameTime}, Rounds: {newMatchStat.Rounds}");

        // Campaign games pass the star count through the Campaign overload; every other game type
        // uses the base call.
        if (GameManager.CurrGame.Type == GameType.CAMPAIGN)
        {
            ((Campaign) GameManager.CurrGame).FinishGame(result, questTypes, newMatchStat, stars);
        }
        else
        {
            GameManager.CurrGame.FinishGame(result, questTypes, newMatchStat);
        }
        
        WinnerBoard.Show(items);

        // Success only hides the loading indicator. A failure goes to OnError, whose retry path
        // uses OnMatchEndSuccess; with the winner board visible, that also just hides the
        // indicator.
        PlayFabManager.Instance.MatchEnd(GameManager.CurrGame, OnMatchEndCallback, OnError);
    }

    /// <summary>
    /// Picks the profile's quests that this match advances and calls UpdateQuestProgress for each
    /// pick. A loss, a tutorial or a profile with no quest list picks nothing, and each case also
    /// needs the quest to be below its cap.
    /// </summary>
    private List<Quest> GetQuestProgress(LocalStatistics statistics)
    {
        Debug.Log("@UpdateQuestProgress");
        List<Quest> viewedQuests = new List<Quest>();
        List<Quest> profileQuests = ProfileManager.GetCurrentProfile().CurrentQuests;
        if (!statistics.Won || profileQuests == null || GameManager.CurrGame.Type == GameType.TUTORIAL)
        {
            return viewedQuests;
        }

        foreach (Quest quest in profileQuests)
        {
            switch (quest.QuestType)
            {
                case QuestType.WIN_CAMPAIGN:
                    if (GameManager.CurrGame.Type == GameType.CAMPAIGN)
                    {
                        if (quest.currProgress < quest.cap)
                        {
                            viewedQuests.Add(quest);
                        }
                    }

                    break;
                case QuestType.WIN_QUICK_MATCH:
                    if (GameManager.CurrGame.Type == GameType.QUICKGAME)
                    {
                        if (quest.currProgress < quest.cap)
                        {
                            viewedQuests.Add(quest);
                        }
                    }

                    break;
                case QuestType.DEFEAT_BOSS:
                    if (GameManager.CurrGame.Type == GameType.CAMPAIGN)
                    {
                        if (GameManager.CurrGame.Opponents.Any(x => x._boss))
                        {
                            if (quest.currProgress < quest.cap)
                            {
                                viewedQuests.Add(quest);
                            }
                        }
                       
                    }

                    break;
                // Counts on any non-tutorial win, whatever the game type.
                case QuestType.MAKE_STREAK:
                    if (quest.currProgress < quest.cap)
                    {
                        viewedQuests.Add(quest);
                    }
                    break;
                // The draw limit comes from the profile's requirement for this quest type. For
                // example, a requirement of 10 accepts a win with 9 draws but not one with 10.
                case QuestType.WIN_AND_DRAW_LESS_THAN:
                    if (statistics.Won && statistics.Draws < ProfileManager.GetCurrentProfile().GetQuestRequirement(QuestType.WIN_AND_DRAW_LESS_THAN))
                    {
                        if (quest.currProgress < quest.cap)
                        {
                            viewedQuests.Add(quest);
                        }
                    }
                    break;
            }
        }
        
        // Called once per picked quest, so two quests of the same type each trigger an update for
        // that type.
        foreach (Quest quest in viewedQuests)
        {
            ProfileManager.GetCurrentProfile().UpdateQuestProgress(quest.QuestType);
        }

        return viewedQuests;
    }
    
    private void OnMatchEndCallback(ExecuteCloudScriptResult result)
    {
        Loader.HideLoadingIndicator();
    }

    /// <summary>
    /// An ad is considered only when CheckForAd passes and AdsViewed is at most 8. Restart then
    /// runs as the ad's callback; otherwise it runs at once.
    /// </summary>
    public void OnRestart()
    {
        if (CheckForAd())
        {
            Loader.ShowLoadingIndicator();
            // Zero music volume selects the muted placement. Otherwise the placement is an empty
            // string unless the rewarded roll below succeeds.
            string placement = Settings.MusicVolume == 0 ? "muted" : string.Empty;        
            Debug.Log("Ads viewed: " + ProfileManager.GetCurrentProfile().AdsViewed);
            if (ProfileManager.GetCurrentProfile().AdsViewed <= 8)
            {
                Debug.Log("Show ad!");
                // A rewarded video has a 25% chance, and only when music is not muted.
                if (Random.Range(0f, 1f) < 0.25f && Settings.MusicVolume != 0)
                {
                    placement = "rewardedVideo";
                }

                AdManager.Instance.ShowAd(Restart, placement);
            }
            else
            {
                Restart();
            }
        }
        else
        {
            Restart();
        }


    }

    /// <summary>
    /// Resets the game and clears the board, shows the waiting panel and tells the master client
    /// this client is ready. The master client also sends the restart command to itself, after its
    /// ready call.
    /// </summary>
    private void Restart()
    {
        Debug.Log("@Restart");
        Loader.HideLoadingIndicator();
        _settingsBtn.gameObject.SetActive(GameManager.CurrGame.Type != GameType.TUTORIAL);
        WinnerBoard.Hide();
        GameManager.CurrGame.ResetGame();
        ShowGameBoard();
        Clear();

        WaitForOthersPanel.Show();

        _localPlayer.photonView.RPC("CmdSendReady", PhotonTargets.MasterClient);
        if (PhotonNetwork.isMasterClient)
        {
            _localPlayer.photonView.RPC("CmdRestartButton", PhotonTargets.MasterClient);
        }
    }

    /// <summary>
    /// True selects suit sorting and false selects rank sorting; the choice is kept for cards that
    /// arrive later.
    /// </summary>
    public void OnSortClick(bool newValue)
    {
        _sortingType = newValue ? SortingType.BySuit : SortingType.ByRank;
        _panels.Find(x => x.PlayerId == _localPlayer.Id).SortCards(_sortingType);
    }
    
    public void OnSkipAnimationClick()
    {
        _localPlayer.OnSkipAnimationClick();
        _skipAnimationBtn.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Ignored while a card in the local hand is being dragged, so a draw cannot start in the
    /// middle of a drag.
    /// </summary>
    public void OnGetCardClick()
    {
        if (_panels.Find(x => x.PlayerId == _localPlayer.Id).AnyCardBeingDragged())
            return;

        _localPlayer.OnGetCardButtonClick();
    }

    /// <summary>
    /// The button is disabled even when a drag blocked the accept, so it must be shown again by a
    /// later call before the player can retry.
    /// </summary>
    public void OnAcceptButtonClick()
    {
        if (!_panels.Find(x => x.PlayerId == _localPlayer.Id).AnyCardBeingDragged())
        {
            _localPlayer.OnAcceptButtonClick();
        }

        AcceptButton.interactable = false;
    }

    public void OnChatClick()
    {
    }

    /// <summary>
    /// The chosen suit goes to the master client as an RPC through the local player's view; nothing
    /// is applied locally here.
    /// </summary>
    public void OnSuitRequestButtonClick(Suit suit)
    {
        if (_panels.Find(x => x.PlayerId == _localPlayer.Id).AnyCardBeingDragged())
            return;

        _localPlayer.photonView.RPC("CmdSuitRequestButtonClick", PhotonTargets.MasterClient, suit);
    }

    public void OnRankRequestButtonClick(Rank rank)
    {
        if (_panels.Find(x => x.PlayerId == _localPlayer.Id).AnyCardBeingDragged())
            return;

        _localPlayer.photonView.RPC("CmdRankRequestButtonClick", PhotonTargets.MasterClient, rank);
    }

    [PunRPC]
    public void RpcClear()
    {
        Clear();
    }

    /// <summary>
    /// Moves the cards of every panel and of the discard pile back under the deck, and resets the
    /// function icon, demand icon, scrollbar and deck highlight.
    /// </summary>
    public void Clear()
    {
        _functionIconUI.HideIcon();
        DemandIcon.Clear();
        Scrollbar.gameObject.SetActive(false);
        foreach (var p in _panels)
        {
            p.ReparentCardsToDeck(_deck);
            p.Clear();
        }
     
        _discardPile.ReparentAllCardsToDeck(_deck);
        HighlightGetCardButton(false);
    }


    [PunRPC]
    public void RpcRefreshLivesCount(byte playerId, int lives)
    {
        var playerSlot = GetPlayerSlotById(playerId);
        playerSlot.RefreshLivesCount(lives);
    }

    [PunRPC]
    public void RpcRestartLivesCount(byte playerId, int lives)
    {
        var playerSlot = GetPlayerSlotById(playerId);
        playerSlot.ShowHeartIcon(lives);
    }

    /// <summary>
    /// Only the hands are emptied; unlike Clear, the discard pile and the icons are left as they
    /// are.
    /// </summary>
    [PunRPC]
    public void RpcReparentCardsFromPanelsImmediately()
    {
        foreach (var panel in _panels)
        {
            panel.ReparentCardsToDeck(_deck);
        }
    }

    /// <summary>
    /// The card object is found in the deck by rank and suit and animated onto the discard pile
    /// over CardMoveAnimTime.
    /// </summary>
    [PunRPC]
    public void RpcUIMoveFromDeckToDiscard(Rank rank, Suit suit)
    {
        var cardObj = _deck.GetCard(rank, suit);
        StartCoroutine(_discardPile.MoveCard(cardObj, CardMoveAnimTime));
    }

    [PunRPC]
    public void RpcUIMoveFromHandToDiscard(byte playerId, Rank rank, Suit suit)
    {
        StartCoroutine(MoveFromHandToDiscardCoroutine(playerId, rank, suit));
    }

    /// <summary>
    /// Yields on the move, so this coroutine ends only when the card reaches the pile.
    /// </summary>
    private IEnumerator MoveFromHandToDiscardCoroutine(byte playerId, Rank rank,
        Suit suit)
    {
        var slot = GetPlayerSlotById(playerId);
        var cardObj = slot.GetCard(rank, suit);
        yield return StartCoroutine(_discardPile.MoveCard(cardObj, CardMoveAnimTime));
    }

    [PunRPC]
    public void RpcUIAddCardToPlayer(byte id, Rank rank, Suit suit, float animTime)
    {
        StartCoroutine(AddCardToPanelCoroutine(id, _deck.GetCard(rank, suit), animTime));
    }

    /// <summary>
    /// Acts on whichever client receives it and sends the card back into the named player's panel
    /// over animTime.
    /// </summary>
    [PunRPC]
    public void TargetRpcUIBackCardToPlayer(byte playerId, Rank rank, Suit suit, float animTime)
    {
        GetPlayerSlotById(playerId).ReturnCard(rank, suit, animTime);
    }

    /// <summary>
    /// Takes the card from the discard pile and moves it into the deck, with the pile's transform
    /// given as the starting parent.
    /// </summary>
    [PunRPC]
    public void RpcUIAddToDeck(Rank rank, Suit suit, float overTime)
    {
        StartCoroutine(_deck.AddCard(_discardPile.GetCard(rank, suit), _discardPile.transform, overTime));
    }

    [PunRPC]
    public void RpcShowPanelIndicator(byte id)
    {
        ShowPanelIndicator(id, true);
    }

    /// <summary>
    /// The colour only tells whether the given id is the local player's.
    /// </summary>
    [PunRPC]
    public void RpcSetTimerColor(byte id)
    {
        Debug.Log("id: " + id + ", local id: " + _localPlayer.Id);
        _timer.SetTimerColor(id == _localPlayer.Id);
    }

    [PunRPC]
    public void RpcDisableUIForAll()
    {
        DisableUIForAll();
    }

    /// <summary>
    /// Hides the indicator of each player in _playersList, so the indicators are reset only for
    /// players that RpcSetupPanels found.
    /// </summary>
    public void DisableUIForAll()
    {
        EnableGetCardButton(false);
        ShowAcceptButton(false);
        SetMessageOnBox(string.Empty);
        EnableCardsInHand(false);
        for (int i = 0; i < _playersList.Count; i++)
        {
            ShowPanelIndicator(_playersList[i].Id, false);
        }
        _timer.Hide();
    }

    /// <summary>
    /// Finds every PlayerObject and lists the local human first, so that player gets slot 0. The
    /// rest are spread over the panels with a spacing of 4 divided by the player count, rounded: 2
    /// players use slots 0 and 2, 3 players (1.33 rounds to 1) use 0 to 2, and 4 use 0 to 3.
    /// </summary>
    [PunRPC]
    public void RpcSetupPanels()
    {
        Debug.Log("@RpcSetupPanels");
        _playersList = FindObjectsOfType<PlayerObject>().ToList();
        _localPlayer = _playersList.Find(x => x.photonView.isMine && x.Human);

        int skipNumber = (int) Mathf.Round(4f / _playersList.Count);

        List<PlayerObject> playerObjects = _playersList.OrderByDescending(x => x.photonView.isMine && x.Human).ToList();
        for (int i = 0; i < playerObjects.Count; i++)
        {
            PlayerObject playerObject = playerObjects[i];
            playerObject.SlotId = i * skipNumber;
            // The panel at the slot index takes the player's avatar, name, id and extra lives; the
            // id set here is what GetPlayerSlotById later matches.
            _panels[playerObject.SlotId].Set(playerObject.GetAvatar(), playerObject.PlayerName, playerObject.Id,
                playerObject.ExtraLives);
        }
    }

    /// <summary>
    /// Hidden players are drawn at half opacity rather than removed.
    /// </summary>
    [PunRPC]
    public void RpcSetPanelTransparency(byte playerId, bool visible)
    {
        GetPlayerSlotById(playerId).SetTransparency(visible ? 1f : 0.5f);
    }

    [PunRPC]
    public void TargetRpcSetTextForPanel(string text)
    {
        SetMessageOnBox(text);
    }

    [PunRPC]
    public void TargetRpcShowNewCard(Rank rank, Suit suit)
    {
        ShowNewCard(rank, suit);
    }

    [PunRPC]
    public void TargetRpcEnableGetCardButton(bool enabled)
    {
        EnableGetCardButton(enabled);
        HighlightGetCardButton(enabled);
    }

    [PunRPC]
    public void TargetRpcShowAcceptButton(bool show)
    {
        ShowAcceptButton(show);
    }

    /// <summary>
    /// The handler runs wherever the RPC arrives, so the id check makes only the local player's
    /// hand change.
    /// </summary>
    [PunRPC]
    public void TargetRpcDisableCardsInHand(byte playerId)
    {
        if (playerId != _localPlayer.Id)
            return;
        EnableCardsInHand(false);
    }

    [PunRPC]
    public void TargetRpcEnableCardsInHand(byte playerId)
    {
        if (playerId != _localPlayer.Id)
            return;
        EnableCardsInHand(true);
    }

    [PunRPC]
    public void TargetRpcEnableCardInHand(byte playerId, Rank rank, Suit suit, bool enabled)
    {
        if (playerId != _localPlayer.Id)
            return;
        EnableCardInHand(rank, suit, enabled);
    }

    [PunRPC]
    public void RpcClearDemandText()
    {
        DemandIcon.Clear();
    }

    [PunRPC]
    public void RpcShowSkipAnimationButton(bool show)
    {
        _skipAnimationBtn.gameObject.SetActive(show);
    }

    [PunRPC]
    public void RpcClearFunctionIcon()
    {
        _functionIconUI.HideIcon();
    }

    [PunRPC]
    public void TargetRpcShowDemandRankPanel(bool visible)
    {
        ShowDemandRankPanel(visible);
    }

    [PunRPC]
    public void RpcShowFunctionIcon(FunctionType function, int counter)
    {
        ShowFunctionIcon(function ,counter);
    }

    [PunRPC]
    public void RpcSumFunctionIcon(int counter)
    {
        SetFunctionCounter(counter);
    }

    [PunRPC]
    public void TargetRpcUnlockDemandOnRankPanel(Rank rank)
    {
        UnlockDemandOnRankPanel(rank);
    }

    [PunRPC]
    public void TargetRpcShowDemandSuitPanel(bool visible)
    {
        ShowDemandSuitPanel(visible);
    }

    [PunRPC]
    public void RpcWaitPanelSetActive(bool active)
    {
        Debug.Log("@RpcWaitPanelSetActive " + active);

        if (active)
        {
            WaitForOthersPanel.Show();
        }
        else
        {
            WaitForOthersPanel.Hide();
        }
    }

    /// <summary>
    /// Only the master client sees the start button, and it becomes active once at least two
    /// players are present.
    /// </summary>
    [PunRPC]
    public void RpcWaitPanelUpdate(int currentPlayers, int maxPlayers)
    {
        WaitForOthersPanel.UpdatePlayersNumber(currentPlayers, maxPlayers);
        if (PhotonNetwork.isMasterClient)
        {
            WaitForOthersPanel.StartButtonSetActive(currentPlayers >= 2);
        }
    }
    
    [PunRPC]
    public void RpcSetDemandRankIcon(Rank rank)
    {
        DemandIcon.Set(rank);
    }

    [PunRPC]
    public void RpcSetDemandSuitIcon(Suit suit)
    {
        DemandIcon.Set(suit);
    }

    /// <summary>
    /// Besides the message, plays the jump animation on the local player's avatar.
    /// </summary>
    [PunRPC]
    public void RpcSetEncouragementMessage(EncouragementType type, float overTime)
    {
        _encouragementMessages.ShowMessage(type, overTime);
        _panels.Find(x => x.PlayerId == _localPlayer.Id).AvatarContainer.GetComponentInChildren<AvatarAnimController>().PlayAnimation(AvatarAnimController.Animations.Jump, false);
    }
    
    [PunRPC]
    public void RpcPlayAnimation(AvatarAnimController.Animations animation, byte playerId)
    {
        _panels.Find(x => x.PlayerId == playerId).AvatarContainer.GetComponentInChildren<AvatarAnimController>().PlayAnimation(animation, false);
    }

    /// <summary>
    /// Quitting an unfinished match records a loss with a score of zero, saves the profile, marks a
    /// hot quit so no ad follows and reports the match. OnMatchEndSuccess calls back into OnExit
    /// when the winner board is hidden, and the Exit branch runs once GetResult no longer reports
    /// Unknown.
    /// </summary>
    public void OnExit()
    {
        if (GameManager.CurrGame.GetResult() == GameResult.Unknown)
        {
            Profile profile = ProfileManager.GetCurrentProfile();
            GameResult result = GameResult.Lost;

            LocalStatistics statistics = new LocalStatistics { Won = false, Score = 0 };
            GameManager.CurrGame.FinishGame(result, null, statistics);
            ProfileManager.GetCurrentProfile().AddMatchStatistics(statistics);
            ProfileManager.SaveCurrentProfile();

            _hotQuit = true;
            PlayFabManager.Instance.MatchEnd(GameManager.CurrGame, OnMatchEndSuccess, OnError);
        }
        else
        {
            Exit();
        }
    }

    private void Exit()
    {
        PlayFabManager.Instance.GetPlayerInfo(OnGetPlayerInfoSuccess);
    }
    
    /// <summary>
    /// Shared by the exit report and the error retry. With the winner board on screen the player
    /// stays on it; otherwise the exit carries on through OnExit.
    /// </summary>
    private void OnMatchEndSuccess(ExecuteCloudScriptResult result)
    {
        if (WinnerBoard.IsVisible())
        {
            Loader.HideLoadingIndicator();
        }
        else
        {
            OnExit();
        }
    }

    /// <summary>
    /// The popup's callback retries the report with the same success and error handlers, so each
    /// failure offers another retry.
    /// </summary>
    private void OnError(PlayFabError error)
    {
        PopUpManager.Instance.ShowPlayFabError(error, MatchEnd);
    }

    private void MatchEnd()
    {
        PlayFabManager.Instance.MatchEnd(GameManager.CurrGame, OnMatchEndSuccess, OnError);
    }

    /// <summary>
    /// Exit fetches player info first; the disconnect path starts only after that succeeds.
    /// </summary>
    private void OnGetPlayerInfoSuccess()
    {
        OnDisconnect();
    }

    /// <summary>
    /// The master client ignores departures while in a lobby. During an unfinished match the first
    /// departure shows a popup that leads to OnDisconnect; after a result, only the restart button
    /// is hidden.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        base.OnPhotonPlayerDisconnected(otherPlayer);

        Debug.Log("PhotonPlayer left the room : " + otherPlayer.UserId);
        
        if (PhotonNetwork.isMasterClient && Gameplay.Instance != null && Gameplay.Instance._lobby)
        {
            Debug.Log("Master client : " + otherPlayer.UserId);
            return;
        }

        if (GameManager.CurrGame.GetResult() == GameResult.Unknown)
        {
            if (!leaving)
            {
                PopUpManager.Instance.ShowInfo(UIStrings.ERROR, UIStrings.GAME_OPPONENT_LEFT, OnDisconnect);
                leaving = true;
            }
        }
        else
        {
            WinnerBoard.HideRestartButton();
        }
    }

    /// <summary>
    /// Uses the same ad check as OnRestart, but with a 33% rewarded chance; LeaveRoom runs as the
    /// ad's callback or directly.
    /// </summary>
    public void OnDisconnect()
    {
        if (CheckForAd())
        {
            Debug.Log("Ads viewed: " + ProfileManager.GetCurrentProfile().AdsViewed);

            if (ProfileManager.GetCurrentProfile().AdsViewed <= 8)
            {
                string placement = Settings.MusicVolume == 0 ? "muted" : string.Empty;
                if (Random.Range(0f, 1f) < 0.33f && Settings.MusicVolume != 0)
                {
                    placement = "rewardedVideo";
                }
                AdManager.Instance.ShowAd(LeaveRoom, placement);
            }
            else
            {
                LeaveRoom();
            }
            Debug.Log("LeaveRoom");
        }
        else
        {
            LeaveRoom();
        }
    }


    /// <summary>
    /// Passes when the recorded match count is a positive multiple of 4 and no hot quit happened.
    /// For example, a count of 8 gives 8 % 4 == 0 and passes, while 6 or 0 fail.
    /// </summary>
    private bool CheckForAd()
    {
        Debug.Log("@CheckForAd: " + (ProfileManager.GetCurrentProfile().Statistics.MatchCount % 4));
        return !_hotQuit &&  ProfileManager.GetCurrentProfile().Statistics.MatchCount % 4 == 0 && ProfileManager.GetCurrentProfile().Statistics.MatchCount > 0;
    }

    /// <summary>
    /// Stops running coroutines, such as card animations, before starting the scene change.
    /// </summary>
    public void LeaveRoom()
    {
        StopAllCoroutines();
        StartCoroutine(WaitForSceneChange());
    }

    /// <summary>
    /// Waits frame by frame for the loading screen to finish animating, then disconnects. The Menu
    /// level itself is loaded in OnDisconnectedFromPhoton.
    /// </summary>
    public IEnumerator WaitForSceneChange()
    {
        Loader.ShowLoadingScr(0.5f);

        while (Loader.Instance.IsLoadingScrAnimating())
        {
            yield return null;
        }

        PhotonNetwork.Disconnect();

    }

    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
        Debug.Log("OnLeftRoom");
    }

    /// <summary>
    /// Each path that ends in PhotonNetwork.Disconnect lands here, loading the Menu level and
    /// destroying the network manager's GameObject.
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        base.OnDisconnectedFromPhoton();
        Debug.Log("OnDisconnectedFromPhoton");
        PhotonNetwork.LoadLevel("Menu");
        DestroyImmediate(PhotonNetworkManager.Instance.gameObject);
    }

    public void OnShopClick()
    {     
    }

    /// <summary>
    /// Finds the local hand through SlotId rather than a PlayerId search; both point to the same
    /// panel after RpcSetupPanels. It turns the hand by adding the swipe distance to StartAngle.
    /// </summary>
    public void SwipeLeft(float distance)
    {
        var playerSlotId = _localPlayer.SlotId;
        RadialLayout handLayout = (RadialLayout)_panels[playerSlotId].PlayerHandLayout;
        // handLayout is still used after the null check, so a missing layout throws on the rebuild.
        if (handLayout != null)
        {
            handLayout.StartAngle += distance;   
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(handLayout.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Hides the board without deactivating it: it becomes invisible, ignores input and lets
    /// raycasts pass, while its objects stay active.
    /// </summary>
    public void HideGameBoard()
    {
        _gameBoard.alpha = 0f;
        _gameBoard.interactable = false;
        _gameBoard.blocksRaycasts = false;
    }

    public void ShowGameBoard()
    {
        _gameBoard.alpha = 1f;
        _gameBoard.interactable = true;
        _gameBoard.blocksRaycasts = true;
    }

    public void EnableRayCastLocalSlot()
    {
        GetPlayerSlotById(_localPlayer.Id).BlockRaycast(true);
    }
    
    public void DisableRayCastLocalSlot()
    {
        GetPlayerSlotById(_localPlayer.Id).BlockRaycast(false);
    }

    public Vector2 GetDiscardPilePosition()
    {
        return _discardPile.transform.position;
    }

    /// <summary>
    /// The booster type is only forwarded to the master client, which acts on it.
    /// </summary>
    public void OnBoosterClick(BoosterType type)
    {
        _localPlayer.photonView.RPC("CmdOnBoosterClick", PhotonTargets.MasterClient, type);
    }

    public void Interactable(bool value)
    {
        _boosterPanel.Interactable(value);
    }

    /// <summary>
    /// The request is sent on the sixth click, and counting then starts again from zero.
    /// </summary>
    public void OnTestClick()
    {
        _clickCnt++;
        if (_clickCnt > 5)
        {
            _localPlayer.photonView.RPC("CmdOnTestClick", PhotonTargets.MasterClient);
            _clickCnt = 0;
        }
    }
}
