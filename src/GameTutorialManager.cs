/*
 * Scripts the in-game tutorial with a fixed deck, fixed CPU plays and a chain of guided steps.
 * CpuCardsQueue holds one queue of predetermined cards per CPU player, which GameTutorialManager
 * hands out through PeekCard and GetCard, while GetTutorialDeck supplies the draw order. The
 * current rules from GameRulesController choose the Makao or CrazyEights variant of the queues,
 * the deck and the play-step set. MakeStepCorotuine picks the steps registered for a round, game
 * state and player index and runs them one after another, waiting on UI presses or Gameplay flags.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Three queues, indexed 0 to 2, each consumed front first by GameTutorialManager.GetCard.
/// </summary>
public class CpuCardsQueue {

    public List<Queue<Card>> PlayersCardQueue { get; private set; }
    /// <summary>
    /// When no rules are set at construction, PlayersCardQueue stays null until DefaultQueue is
    /// called directly.
    /// </summary>
    public CpuCardsQueue() {
        if (GameRulesController.GetCurrentGameRules() != null) {
            DefaultQueue();
        }
    }


    /// <summary>
    /// Rebuilds all three queues from scratch, so calling it again restores every scripted hand. It
    /// reads the rules type without a null check, so rules must already be set.
    /// </summary>
    public void DefaultQueue() {
        PlayersCardQueue = new List<Queue<Card>>();
        for (int i = 0; i < 3; i++) {
            PlayersCardQueue.Add(new Queue<Card>());
        }
        // Any rules type other than Makao or CrazyEights keeps three empty queues, so its CPUs
        // have no scripted card to play.
        if (GameRulesController.GetCurrentGameRules()._rulesType == RulesType.Makao) {
            // A queue dequeues in the order its array lists the cards, so the EIGHT of clubs comes
            // out first. These four cards are also cards 6 to 9 of the Makao tutorial deck, in the
            // same order.
            PlayersCardQueue[0] = new Queue<Card>(new Card[] {
            new Card(Rank.EIGHT, Suit.CLUB),
            new Card(Rank.FIVE, Suit.HEART),
            new Card(Rank.THREE, Suit.SPADE),
            new Card(Rank.NINE, Suit.CLUB) });
            PlayersCardQueue[1] = new Queue<Card>(new Card[] {
            new Card(Rank.EIGHT, Suit.SPADE),
            new Card(Rank.SIX, Suit.HEART),
            new Card(Rank.FIVE, Suit.DIAMOND),
            new Card(Rank.NINE, Suit.DIAMOND),
            new Card(Rank.SEVEN, Suit.HEART)});
            PlayersCardQueue[2] = new Queue<Card>(new Card[] {
            new Card(Rank.FIVE, Suit.SPADE),
            new Card(Rank.KING, Suit.HEART),
            new Card(Rank.SEVEN, Suit.DIAMOND),
            new Card(Rank.TEN, Suit.SPADE),
            new Card(Rank.ACE, Suit.DIAMOND),
            new Card(Rank.QUEEN, Suit.HEART)});
        } else if (GameRulesController.GetCurrentGameRules()._rulesType == RulesType.CrazyEights) {
            // Same hands as the Makao branch with eights and queens swapped. The swap matches
            // the swap in the CrazyEights deck of GetTutorialDeck, so each dealt card stays
            // consistent with the scripted play.
            PlayersCardQueue[0] = new Queue<Card>(new Card[] {
            new Card(Rank.QUEEN, Suit.CLUB),
            new Card(Rank.FIVE, Suit.HEART),
            new Card(Rank.THREE, Suit.SPADE),
            new Card(Rank.NINE, Suit.CLUB) });
            PlayersCardQueue[1] = new Queue<Card>(new Card[] {
            new Card(Rank.QUEEN, Suit.SPADE),
            new Card(Rank.SIX, Suit.HEART),
            new Card(Rank.FIVE, Suit.DIAMOND),
            new Card(Rank.NINE, Suit.DIAMOND),
            new Card(Rank.SEVEN, Suit.HEART)});
            // The sixth card goes beyond the eight and queen swap: the NINE of spades here,
            // against the QUEEN of hearts in the Makao hand.
            PlayersCardQueue[2] = new Queue<Card>(new Card[] {
            new Card(Rank.FIVE, Suit.SPADE),
            new Card(Rank.KING, Suit.HEART),
            new Card(Rank.SEVEN, Suit.DIAMOND),
            new Card(Rank.TEN, Suit.SPADE),
            new Card(Rank.ACE, Suit.DIAMOND),
            new Card(Rank.NINE, Suit.SPADE)});
        }
    }
}
/// <summary>
/// Singleton that runs the tutorial steps; members such as _canvasGroup, _tipRect, _pressNext, the
/// collider calls and the mask and tip coroutines come from TutorialManager.
/// </summary>
public class GameTutorialManager : TutorialManager {
    /// <summary>
    /// Set by the first Awake; any later instance destroys its own GameObject.
    /// </summary>
    private static GameTutorialManager _instance;

    [SerializeField]
    private int _startIndex = 0;

    /// <summary>
    /// Resting mask size: every mask animation in MakeBasicStep and MakePressStep starts from or
    /// returns to this value.
    /// </summary>
    private int _initMaskSize = 4500;
    /// <summary>
    /// Duration passed to every MaskScaleCoroutine call here; _tipAnimationOverTime does the same
    /// for tip fades in basic and press steps, while play steps use their own 0.15.
    /// </summary>
    private float _maskAnimationOverTime = 0.2f;
    private float _tipAnimationOverTime = 0.2f;
    /// <summary>
    /// Built by a field initializer when the component object is created, so it reflects whatever
    /// rules GameRulesController holds at that moment.
    /// </summary>
    [SerializeField]
    private CpuCardsQueue _cpuQueques = new CpuCardsQueue();

    /// <summary>
    /// Basic and press steps come from these lists whatever the rules type; only play steps come
    /// from _tutorialSet.
    /// </summary>
    public List<BasicTutorialStep> BasicTutorialSteps;
    public List<PressTutorialStep> PressTutorialSteps;
    [SerializeField]
    private TutorialSet _tutorialSet;
    [SerializeField]
    private TutorialSet _crazyEightsSet;

    public static GameTutorialManager Instance {
        get {
            return _instance;
        }
    }

    public int StartIndex {
        get {
            return _startIndex;
        }
        private set {
            _startIndex = value;
        }
    }

    /// <summary>
    /// Swapping _tutorialSet here, before any step coroutine runs, makes MakeStepCorotuine read
    /// CrazyEights play steps with no further check. Null rules keep the default set.
    /// </summary>
    void Awake () {
         if (_instance != null && _instance != this) {
            Destroy(gameObject);
        } else {
            _instance = this;
        }
        if (GameRulesController.GetCurrentGameRules() != null && GameRulesController.GetCurrentGameRules()._rulesType == RulesType.CrazyEights) {
            _tutorialSet = _crazyEightsSet;
        }
    }

    /// <summary>
    /// Returns a new queue on each call. Makao gets one fixed 35-card order; any other rules type,
    /// not only CrazyEights, gets the second order, which is the first with every eight and queen
    /// swapped, for example the EIGHT of hearts first instead of the QUEEN of hearts. Rules must be
    /// non-null.
    /// </summary>
    public Queue<Card> GetTutorialDeck() {
        Queue<Card> newQueue = new Queue<Card>();
        if (GameRulesController.GetCurrentGameRules()._rulesType == RulesType.Makao) {
            newQueue = new Queue<Card>(new Card[] {
                        new Card(Rank.QUEEN, Suit.HEART),
                        new Card(Rank.JACK, Suit.SPADE),
                        new Card(Rank.TEN, Suit.CLUB),
                        new Card(Rank.SIX, Suit.DIAMOND),
                        new Card(Rank.FOUR, Suit.CLUB),
                        new Card(Rank.EIGHT, Suit.CLUB),
                        new Card(Rank.FIVE, Suit.HEART),
                        new Card(Rank.THREE, Suit.SPADE),
                        new Card(Rank.NINE, Suit.CLUB),
                        new Card(Rank.ACE, Suit.SPADE),
                        new Card(Rank.EIGHT, Suit.SPADE),
                        new Card(Rank.SIX, Suit.HEART),
                        new Card(Rank.FIVE, Suit.DIAMOND),
                        new Card(Rank.TWO, Suit.DIAMOND),
                        new Card(Rank.SEVEN, Suit.HEART),
                        new Card(Rank.FIVE, Suit.SPADE),
                        new Card(Rank.KING, Suit.HEART),
                        new Card(Rank.SEVEN, Suit.DIAMOND),
                        new Card(Rank.TEN, Suit.SPADE),
                        new Card(Rank.ACE, Suit.DIAMOND),
                        new Card(Rank.TEN, Suit.DIAMOND),
                        new Card(Rank.EIGHT, Suit.HEART),
                        new Card(Rank.SIX, Suit.SPADE),
                        new Card(Rank.FOUR, Suit.HEART),
                        new Card(Rank.NINE, Suit.HEART),
                        new Card(Rank.NINE, Suit.SPADE),
                        new Card(Rank.KING, Suit.SPADE),
                        new Card(Rank.NINE, Suit.DIAMOND),
                        new Card(Rank.ACE, Suit.CLUB),
                        new Card(Rank.FIVE, Suit.CLUB),
                        new Card(Rank.FOUR, Suit.DIAMOND),
                        new Card(Rank.JACK, Suit.CLUB),
                        new Card(Rank.JACK, Suit.DIAMOND),
                        new Card(Rank.QUEEN, Suit.CLUB),
                        new Card(Rank.QUEEN, Suit.DIAMOND)});
        } else {
            newQueue = new Queue<Card>(new Card[] {
                        new Card(Rank.EIGHT, Suit.HEART),
                        new Card(Rank.JACK, Suit.SPADE),
                        new Card(Rank.TEN, Suit.CLUB),
                        new Card(Rank.SIX, Suit.DIAMOND),
                        new Card(Rank.FOUR, Suit.CLUB),
                        new Card(Rank.QUEEN, Suit.CLUB),
                        new Card(Rank.FIVE, Suit.HEART),
                        new Card(Rank.THREE, Suit.SPADE),
                        new Card(Rank.NINE, Suit.CLUB),
                        new Card(Rank.ACE, Suit.SPADE),
                        new Card(Rank.QUEEN, Suit.SPADE),
                        new Card(Rank.SIX, Suit.HEART),
                        new Card(Rank.FIVE, Suit.DIAMOND),
                        new Card(Rank.TWO, Suit.DIAMOND),
                        new Card(Rank.SEVEN, Suit.HEART),
                        new Card(Rank.FIVE, Suit.SPADE),
                        new Card(Rank.KING, Suit.HEART),
                        new Card(Rank.SEVEN, Suit.DIAMOND),
                        new Card(Rank.TEN, Suit.SPADE),
                        new Card(Rank.ACE, Suit.DIAMOND),
                        new Card(Rank.TEN, Suit.DIAMOND),
                        new Card(Rank.QUEEN, Suit.HEART),
                        new Card(Rank.SIX, Suit.SPADE),
                        new Card(Rank.FOUR, Suit.HEART),
                        new Card(Rank.NINE, Suit.HEART),
                        new Card(Rank.NINE, Suit.SPADE),
                        new Card(Rank.KING, Suit.SPADE),
                        new Card(Rank.NINE, Suit.DIAMOND),
                        new Card(Rank.ACE, Suit.CLUB),
                        new Card(Rank.FIVE, Suit.CLUB),
                        new Card(Rank.FOUR, Suit.DIAMOND),
                        new Card(Rank.JACK, Suit.CLUB),
                        new Card(Rank.JACK, Suit.DIAMOND),
                        new Card(Rank.EIGHT, Suit.CLUB),
                        new Card(Rank.EIGHT, Suit.DIAMOND)});
        }
        return newQueue;
    }

    /// <summary>
    /// Runs the matching steps in three groups, basic, then press, then play, each step ending
    /// before the next starts. The canvas group is shown only while a group has steps: with two
    /// basic steps, no press steps and one play step, alpha is 1, drops to 0 and is set back to 1
    /// in the same frame. With no match at all it only sets alpha to 0.
    /// </summary>
    public IEnumerator MakeStepCorotuine(int round, GameState state, int playerIndex) {
        List<BasicTutorialStep> basicSteps = BasicTutorialSteps.Where(x => x.InitTime.Round == round && x.InitTime.State == state && x.InitTime.Index == playerIndex).ToList();

        _canvasGroup.alpha = basicSteps.Count > 0 ? 1 : 0;
        for (int i = 0; i < basicSteps.Count; i++) {
            yield return StartCoroutine(MakeBasicStep(basicSteps[i]));
        }

        List<PressTutorialStep> pressSteps = PressTutorialSteps.Where(x => x.InitTime.Round == round && x.InitTime.State == state && x.InitTime.Index == playerIndex).ToList();
        _canvasGroup.alpha = pressSteps.Count > 0 ? 1 : 0;
        for (int i = 0; i < pressSteps.Count; i++) {
            yield return StartCoroutine(MakePressStep(pressSteps[i]));
        }
        List<PlayTutorialStep> playSteps = _tutorialSet.PlayTutorialSteps.Where(x => x.InitTime.Round == round && x.InitTime.State == state && x.InitTime.Index == playerIndex).ToList();
        _canvasGroup.alpha = playSteps.Count > 0 ? 1 : 0;
        for (int i = 0; i < playSteps.Count; i++) {
            yield return StartCoroutine(MakePlayStep(playSteps[i]));
        }
    }

    /// <summary>
    /// Step advanced with the next button: it waits for _pressNext, then clears it so the following
    /// basic step needs a fresh press. FINISH hides the skip button and SCROLLING removes the
    /// collider for the whole step. A FINISH step runs the mask coroutine even when MaskSize is 0,
    /// going from 4500 to 0 and back.
    /// </summary>
    private IEnumerator MakeBasicStep(BasicTutorialStep step) {
        ShowCollider();
        SetButtonsActive(true);
        _helpfulHand.gameObject.SetActive(false);
        switch (step.TutorialName) {
            case TutorialType.FINISH:
                _skipButton.gameObject.SetActive(false);
                break;
            case TutorialType.SCROLLING:
                HideCollider();
                break;
        }
        SetTipRectWithButtons(step.TipYPosition);
        SetTipRect(step, _tipAnimationOverTime);

        if (step.MaskSize > 0 || step.TutorialName == TutorialType.FINISH) {
            yield return StartCoroutine(MaskScaleCoroutine(_initMaskSize, step.MaskSize, step.Target, _maskAnimationOverTime));
        }
        while (!_pressNext) {
            yield return null;
        }
        _pressNext = false;
        if (_tipRect.gameObject.activeSelf) {
            yield return FadeTipRect(1f, 0f, _tipAnimationOverTime);
            _tipRect.gameObject.SetActive(false);
        }
        if (step.MaskSize > 0 || step.TutorialName == TutorialType.FINISH) {
            yield return StartCoroutine(MaskScaleCoroutine(step.MaskSize, _initMaskSize, step.Target, _maskAnimationOverTime));
        }
        HideCollider();
    }

    private void SetButtonsActive(bool set) {
        _nextButton.gameObject.SetActive(set);
        _skipButton.gameObject.SetActive(set);
    }

    /// <summary>
    /// Step finished through a game control. DEMAND unlocks the SIX on the demand rank panel and
    /// DRAW enables the deck button, then the loop waits for any of Gameplay's request, get or
    /// accept flags. Those flags are not cleared here, so one already true at the start ends the
    /// wait at once.
    /// </summary>
    private IEnumerator MakePressStep(PressTutorialStep step) {
        SetButtonsActive(false);
        _helpfulHand.gameObject.SetActive(false);
        SetTipRectWithoutButtons(step.TipYPosition);
        switch (step.InitTime.State) {
            case GameState.DEMAND:
                UIManager.Instance.UnlockDemandOnRankPanel(Rank.SIX,true);
                break;
            case GameState.DRAW:
                UIManager.Instance._deck.EnableButton();
                break;
        }
        SetTipRect(step, _tipAnimationOverTime);

        if (step.MaskSize > 0) {
            yield return StartCoroutine(MaskScaleCoroutine(_initMaskSize, step.MaskSize, step.Target, _maskAnimationOverTime));
        }
        while (!Gameplay.Instance._requestButton && !Gameplay.Instance._getButton && !Gameplay.Instance._acceptButton) {
            yield return null;
        }
        if (_tipRect.gameObject.activeSelf) {
            yield return FadeTipRect(1f, 0f, _tipAnimationOverTime);
            _tipRect.gameObject.SetActive(false);
        }
        if (step.MaskSize > 0) {
            yield return StartCoroutine(MaskScaleCoroutine(step.MaskSize, _initMaskSize, step.Target, _maskAnimationOverTime));
        }
    }

    /// <summary>
    /// For player index 0, every card in panel 0 is disabled except step.PlayCard, the helpful hand
    /// swipes from that card to the discard pile, and the step waits for Gameplay._putButton. For
    /// any other index nothing waits and only the tip fades. The deck button is re-enabled at the
    /// end either way.
    /// </summary>
    private IEnumerator MakePlayStep(PlayTutorialStep step) {
        SetButtonsActive(false);
        UIManager.Instance.ShowAcceptButton(false);
        // Cleared so a press made before this step cannot end the next basic step's wait.
        _pressNext = false;

        float fadeOverTime = 0.15f;
        string tip = GetStepText(step);
        if (!string.IsNullOrEmpty(tip)) {
            _tipText.text = GetStepText(step);
            _tipRect.gameObject.SetActive(true);
            SetTipRectWithoutButtons(step.TipYPosition);
            // Started without yield, so the fade-in runs alongside the card prompt instead of
            // delaying it.
            StartCoroutine(FadeTipRect(0f, 1f, fadeOverTime));
        }
        // Passing true keeps the hand's world position while moving it under the UI root.
        _helpfulHand.SetParent(UIManager.Instance.transform, true);
        if(step.InitTime.Index == 0) {
            UIManager.Instance._deck.DisableButton();
            UIManager.Instance._panels[0].EnableCards(false);
            UIManager.Instance._panels[0].EnableCard(step.PlayCard.Rank, step.PlayCard.Suit, true);
            CardObject card = UIManager.Instance._panels[0].GetCardObject(step.PlayCard.Rank, step.PlayCard.Suit);
            _swypeCoroutine = StartCoroutine(ShowSwipe(card.transform, UIManager.Instance.GetDiscardPilePosition()));
            card.PlayPopAnimation();
            while (!Gameplay.Instance._putButton) {
                yield return null;
            }
            StopSwipe();
        }

        if (_tipRect.gameObject.activeSelf) {
            yield return FadeTipRect(1f, 0f, fadeOverTime);
            _tipRect.gameObject.SetActive(false);
        }
        UIManager.Instance._deck.EnableButton();
    }

    /// <summary>
    /// Layout with no buttons: 750 by 425, text inset 20 on each side and 10 from the bottom.
    /// GetComponentInChildren checks the text's own object first, so this sets the text's own
    /// RectTransform.
    /// </summary>
    private void SetTipRectWithoutButtons(float yPos) {  
        _tipRect.localPosition = new Vector2(_tipRect.localPosition.x, yPos);
        _tipRect.sizeDelta = new Vector2(750f, 425f);
        _tipText.GetComponentInChildren<RectTransform>().offsetMin = new Vector2(20, 10);
        _tipText.GetComponentInChildren<RectTransform>().offsetMax = new Vector2(-20, 10);
    }

    /// <summary>
    /// Same layout, 75 units taller, with the bottom text offset raised from 10 to 130, leaving
    /// room under the text for the next and skip buttons that MakeBasicStep turns on.
    /// </summary>
    private void SetTipRectWithButtons(float yPos) {
        _tipRect.localPosition = new Vector2(_tipRect.localPosition.x, yPos);
        _tipRect.sizeDelta = new Vector2(750f, 500f);
        _tipText.GetComponentInChildren<RectTransform>().offsetMin = new Vector2(20, 130);
        _tipText.GetComponentInChildren<RectTransform>().offsetMax = new Vector2(-20, 10);
    }


    /// <summary>
    /// index is the 1-based CPU player number (1 to 3), so player 1 reads queue 0. An empty queue
    /// gives null: that CPU has no scripted card to play.
    /// </summary>
    public Card PeekCard(int index) {
        index -= 1;
        return _cpuQueques.PlayersCardQueue[index].FirstOrDefault();
    }

    /// <summary>
    /// Same 1-based index as PeekCard, but removes the card. Dequeue throws
    /// InvalidOperationException on an empty queue where PeekCard gives null, so an empty queue
    /// must be caught with PeekCard first.
    /// </summary>
    public Card GetCard(int index) {
        index -= 1;
        return _cpuQueques.PlayersCardQueue[index].Dequeue();
    }

}
