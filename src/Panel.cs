/*
 * Unity UI panel for one player's seat: it shows the name, avatar, card count, turn indicator,
 * block icon and extra-life icons, and keeps the CardObjects in that player's hand. Awake records
 * the panel's scene position and parks it at StartPosition, and Set then fills in the panel and
 * slides it back over one second. Cards enter through AddCardObjectCoroutine and are looked up by
 * rank and suit to enable, return or remove them. They leave one at a time through GetCard, or all
 * at once through ReparentCardsToDeck.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class Panel : MonoBehaviour {

    /// <summary>
    /// Cards currently held by this panel; lookups return the first card with a given rank and
    /// suit.
    /// </summary>
    private List<CardObject> _cards = new List<CardObject>();
    /// <summary>
    /// Stays -1 until Set assigns a player.
    /// </summary>
    public int PlayerId { get; private set; }

    public TextMeshProUGUI CardsCounter;
    public TextMeshProUGUI PlayerPanelText;
    public LayoutGroup PlayerHandLayout;
    public Image Indicator;
    
    public GameObject AvatarContainer;

    public GameObject Blocked;
    public GameObject Heart;
    public Animator HeartAnimation;

    public Vector2 StartPosition;
    /// <summary>
    /// Where the panel sits in the scene, captured in Awake before it is moved to StartPosition.
    /// </summary>
    private Vector2 _endPosition;

    private bool _inputDisabled;

    /// <summary>
    /// Count shown in CardsCounter. It is set by the caller and kept apart from the size of _cards.
    /// </summary>
    private int _cardsCount;

    public void Awake()
    {
        PlayerId = -1;

        // The scene position must be read before it is overwritten, or the slide-in would end at
        // StartPosition.
        _endPosition = transform.localPosition;
        transform.localPosition = StartPosition;

        Clear();
        HideHeartIcon();
    }

    public void ShowIndicator(bool val)
    {
        Indicator.enabled = val;
    }

    /// <summary>
    /// Blinks the indicator: on, off after 0.1 s, then on again and left on.
    /// </summary>
    public System.Collections.IEnumerator ShowIndicatorCoroutine()
    {
        Indicator.enabled = true;
        yield return new WaitForSeconds(0.1f);
        Indicator.enabled = false;
        yield return new WaitForSeconds(0.1f);
        Indicator.enabled = true;
    }

    public void SetCardsCount(int number)
    {
        _cardsCount = number;
        CardsCounter.text = number.ToString();
    }

    public int GetCardsCount()
    {
        return _cardsCount;
    }

    public void Set(PlayerAvatar avatar, string name, int playerId, int extraLives)
    {
        PlayerPanelText.text = name;

        // Takes a fresh avatar object and fits it into AvatarContainer with zero offset, unit
        // scale and no rotation.
        AvatarController avatarC = PrefabManager.GetAvatar().GetComponent<AvatarController>();
        avatarC.transform.SetParent(AvatarContainer.transform);
        avatarC.transform.localPosition = Vector3.zero;
        avatarC.transform.localScale = Vector3.one;
        avatarC.transform.localRotation = Quaternion.identity;
        avatarC.SetupAvatar(avatar, false);
        avatarC.gameObject.name = name;

        SetTransparency(1);

        CardsCounter.text = "0";

        PlayerId = playerId;

        // Zero or fewer extra lives leaves the hearts hidden, as Awake left them.
        if(extraLives > 0)
        {
            ShowHeartIcon(extraLives);
        }

        StartCoroutine(PlayAnimation(StartPosition, _endPosition, 1));
    }

    public void Clear()
    {
        HideBlockIcon();
        SetTransparency(1);
        SetCardsCount(0);
    }

    public void RefreshLivesCount(int extraLives)
    {
        // The break animation runs alongside while the heart count updates at once.
        StartCoroutine(PlayHeartBroke());
        ShowHeartIcon(extraLives);
    }

    private System.Collections.IEnumerator PlayHeartBroke()
    {
        if (HeartAnimation != null)
        {
            HeartAnimation.gameObject.SetActive(true);
            // Waits for the length of the state playing on layer 0 before hiding the animation
            // object.
            yield return new WaitForSeconds(HeartAnimation.GetCurrentAnimatorStateInfo(0).length);
            HeartAnimation.gameObject.SetActive(false);
        }
    }

    public void SetTransparency(float alpha)
    {
        // Needs a CanvasGroup on the same object; an alpha of 1 is fully visible.
        CanvasGroup group = GetComponent<CanvasGroup>();

        group.alpha = alpha;
    }
    
    private System.Collections.IEnumerator PlayAnimation(Vector2 startPosition, Vector2 endPosition, float overTime)
    {
        float startTime = Time.time;

        while (Time.time < startTime + overTime)
        {
            // The fraction runs from 0 toward 1: half a second into a one-second move, the panel
            // is halfway.
            transform.localPosition = Vector2.Lerp(startPosition, endPosition, (Time.time - startTime)/overTime);

            yield return null;
        }

        // The loop stops before the fraction reaches 1, so the final position is set exactly here.
        transform.localPosition = endPosition;
    }

    public void ShowBlockIcon(int turns)
    {
        Blocked.gameObject.SetActive(true);
        // Shows the number of remaining blocked turns on the icon's child text.
        Blocked.GetComponentInChildren<TextMeshProUGUI>().canvas.enabled = true;
        Blocked.GetComponentInChildren<TextMeshProUGUI>().text = turns.ToString();
    }

    public void HideBlockIcon()
    {
        Blocked.gameObject.SetActive(false);
    }

    public void ShowHeartIcon(int extraLives)
    {
        if(Heart != null)
        {
            Debug.Log("Panel lives: " + extraLives);

            Heart.gameObject.SetActive(true);

            // includeInactive is true so that images hidden earlier are still found. Image i shows
            // when i is below extraLives, so 2 lives show indices 0 and 1.
            Image[] images = Heart.GetComponentsInChildren<Image>(true);

            for(int i = 0; i < images.Length; i++)
            {
                images[i].gameObject.SetActive(extraLives > i);
            }
        }
    }
    public void HideHeartIcon()
    {
        if(Heart != null)
        {
            Heart.gameObject.SetActive(false);
        }

        if(HeartAnimation != null)
        {
            HeartAnimation.gameObject.SetActive(false);
        }
    }

    public System.Collections.IEnumerator AddCardObjectCoroutine(CardObject cardObj, float overTime, bool local)
    {
        // Added to the list before the move, so lookups find the card while it is still animating.
        _cards.Add(cardObj);

        cardObj.UnFade();
        // Only the local player's cards face up.
        cardObj.SetCardSide(local ? CardObject.CardSide.Front : CardObject.CardSide.Back);
        cardObj.Show();
        // Held in the shared temporary container during the flight, so the hand layout does not
        // place the card yet.
        cardObj.transform.SetParent(UIManager.Instance.TempCardsContainer);

        Transform start = cardObj.transform;
        Transform end = PlayerHandLayout.transform;

        // Flies to this panel's position while taking on the layout's scale and rotation; the card
        // joins PlayerHandLayout only after the move ends.
        yield return StartCoroutine(
            cardObj.CardMoveAnimation(
                start.position,
                this.transform.position,
                start.localScale,
                end.localScale,
                start.rotation,
                end.rotation,
                overTime
            )
        );

        cardObj.ParentTransform(PlayerHandLayout.transform);
    }

    public CardObject GetCard(Rank rank, Suit suit)
    {
        // Find returns null when no card matches, and Remove(null) then leaves the list unchanged,
        // so the caller gets null.
        CardObject cardObj =_cards.Find(x => x.Rank == rank && x.Suit == suit);
        
        _cards.Remove(cardObj);

        return cardObj;
    }

    public void SortCards(SortingType sorting)
    {
        switch (sorting)
        {
            case SortingType.ByRank:
            {
                // Sorts the list only; the loop below applies the new order on screen.
                _cards.Sort((x, y) => x.Rank.CompareTo(y.Rank));
            }
                break;
            case SortingType.BySuit:
            {
                _cards.Sort((x, y) => x.Suit.CompareTo(y.Suit));
            }
                break;
        }

        foreach (CardObject card in _cards)
        {
            // Moving each card to the end in list order makes the hand's child order follow the
            // sorted list.
            card.transform.SetAsLastSibling();
        }
    }

    public void EnableCard(Rank rank, Suit suit, bool enabled)
    {
        // The card must be in this hand, because a missing card gives null here.
        CardObject cardObj = _cards.Find(x => x.Rank == rank && x.Suit == suit);

        if (enabled)
        {
            cardObj.UnFade();

            cardObj.EnableRaycast();
        }
        else
        {
            cardObj.Fade(false, 0.45f);

            cardObj.DisableRaycast();
        }
    }

    public void EnableCards(bool enabled)
    {
        foreach (CardObject cardObj in _cards)
        {
            if (enabled)
            {
                cardObj.UnFade();

                cardObj.EnableRaycast();
            }
            else
            {
                cardObj.Fade(true, 0.45f);

                cardObj.DisableRaycast();
            }
        }
    }

    public void ShowNewCard(Rank rank, Suit suit)
    {
        CardObject cardObj = GetCardObject(rank, suit);

        cardObj.PopUpImmiedietly();
    }

    public void ReparentCardsToDeck(Deck deck)
    {
        // Each card is parented under the deck and hidden before the deck takes the whole list.
        for (int i = 0; i < _cards.Count; i++)
        {
            _cards[i].ParentTransform(deck.transform);

            _cards[i].Hide();
        }

        deck.AddCards(_cards);

        // The panel no longer holds these cards once they are handed to the deck.
        _cards.Clear();
    }

    public void ReturnCard(Rank rank, Suit suit, float animTime)
    {
        // As with EnableCard, the card must be in this hand.
        CardObject cardObj = _cards.Find(x =>  x.Rank == rank && x.Suit == suit);

        cardObj.BackCardToStartPostion(animTime);
    }

    public void DisableRaycast()
    {
        foreach (CardObject card in _cards)
        {
            card.DisableRaycast();
        }
    }

    public void EnableRaycast()
    {
        foreach (CardObject card in _cards)
        {
            card.EnableRaycast();
        }
    }

    public void BlockRaycast(bool enabled)
    {
        foreach (CardObject card in _cards)
        {
            card.BlockRaycast(enabled);
        }
    }

    /// <summary>
    /// True as soon as one card reports a drag; false for an empty hand.
    /// </summary>
    public bool AnyCardBeingDragged()
    {
        for (int i = 0; i < _cards.Count; i++)
        {
            if (_cards[i].BeingDragged())
            {
                return true;
            }
        }

        return false;
    }

    public CardObject GetCardObject(Rank rank, Suit suit)
    {
        return _cards.Find(x => x.Rank == rank && x.Suit == suit);
    }
}
