/*
 * A playing card as a UI element. It builds its front image from the player's deck preset, shows
 * either side, and runs tint, pop and move animations as coroutines. The player drags it with the
 * pointer; on release near the discard pile it reports the drop through UIManager, and otherwise
 * it slides back to where the drag began. Deck and DiscardPile reparent, show and hide it, and
 * ParentTransform sets the resting position that the return slides to. Fade and pop coroutines
 * keep handles so that a new call stops the old one, and OnDisable drops those handles.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class CardObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum CardSide
    {
        Front,
        Back
    }

    private static readonly Dictionary<Suit, string> SuitSymbols = new Dictionary<Suit, string>
    {
        {Suit.HEART, "\u2665"},
        {Suit.DIAMOND, "\u2666"},
        {Suit.CLUB, "\u2663"},
        {Suit.SPADE, "\u2660"},
        {Suit.ALL, ""},
    };

    [SerializeField] private Image _image;
    [SerializeField] private TextMeshProUGUI _label;
    /// <summary>
    /// Compared with the distance between the card and the discard pile when a drag ends.
    /// </summary>
    [SerializeField] private float _dropDistance = 200f;
    /// <summary>
    /// How far PopUpImmiedietly lifts the face before it settles back.
    /// </summary>
    [SerializeField] private float _popUpHeight = 40f;
    [SerializeField] private float _returnTime = 0.15f;

    private Sprite _frontSprite;
    private Sprite _backSprite;
    private CanvasGroup _canvasGroup;
    /// <summary>
    /// Cleared by DisableRaycast, so OnBeginDrag ignores the card and no drag starts.
    /// </summary>
    private bool _interactable = true;
    private bool _dragged;
    /// <summary>
    /// The local position a rejected drag slides back to; set by ParentTransform and at the start
    /// of every drag.
    /// </summary>
    private Vector3 _startPosition;
    private Coroutine _fadeCoroutine;
    private Coroutine _popCoroutine;

    public Rank Rank { get; private set; }
    public Suit Suit { get; private set; }

    // The face inside the card, moved and scaled on its own for pop-ups.
    public Transform Container
    {
        get { return _image.transform; }
    }

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void Init(Rank rank, Suit suit, DeckPreset preset, CardSide side, float scale)
    {
        Rank = rank;
        Suit = suit;
        // The object name is the rank and the suit joined by an underscore.
        name = rank + "_" + suit;
        _frontSprite = MakeFrontSprite(preset);
        _backSprite = PrefabManager.GetCardBackSprite();
        _label.text = GameRulesController.GetRankName(rank) + SuitSymbols[suit];
        // ParentTransform resets this scale to one, so it holds only until the card is reparented.
        transform.localScale = Vector3.one * scale;
        SetCardSide(side);
    }

    /// <summary>
    /// A Default-preset card with no texture for its rank uses the ready sprite of its suit. Every
    /// other card stacks the front, the suit and, if there is one, the rank texture in that order,
    /// and turns the combined texture into a sprite.
    /// </summary>
    private Sprite MakeFrontSprite(DeckPreset preset)
    {
        Texture2D rankTexture = PrefabManager.GetCustomDeckTexture(preset, Rank);
        if (preset == DeckPreset.Default && rankTexture == null)
        {
            return PrefabManager.GetDefaultCardSprite(Suit);
        }

        List<Texture2D> layers = new List<Texture2D>
        {
            PrefabManager.GetCustomDeckFrontTexture(preset),
            PrefabManager.GetCustomDeckTexture(preset, Suit)
        };
        if (rankTexture != null)
        {
            layers.Add(rankTexture);
        }
        return PrefabManager.MakeSprite(PrefabManager.MakeTexture(layers));
    }

    public void SetCardSide(CardSide side)
    {
        _image.sprite = side == CardSide.Front ? _frontSprite : _backSprite;
        // The rank-and-suit label is shown only on the front.
        _label.gameObject.SetActive(side == CardSide.Front);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Clears the drag flag, so an OnEndDrag that arrives for a hidden card returns early.
        _dragged = false;
        gameObject.SetActive(false);
    }

    public void UnFade()
    {
        StopRunning(ref _fadeCoroutine);
        _image.color = Color.white;
    }

    /// <summary>
    /// Brightness sets the red, green and blue of the tint with full alpha, so 0.5 gives a
    /// mid-grey. The 0.2-second animation runs only while the card is active; otherwise the tint is
    /// set at once.
    /// </summary>
    public void Fade(bool animate, float brightness)
    {
        StopRunning(ref _fadeCoroutine);
        Color target = new Color(brightness, brightness, brightness, 1f);
        if (animate && gameObject.activeInHierarchy)
        {
            _fadeCoroutine = StartCoroutine(FadeCoroutine(target, 0.2f));
        }
        else
        {
            _image.color = target;
        }
    }

    private IEnumerator FadeCoroutine(Color target, float overTime)
    {
        Color source = _image.color;
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            _image.color = Color.Lerp(source, target, (Time.time - startTime) / overTime);
            yield return null;
        }
        _image.color = target;
        // Clearing the handle tells StopRunning that nothing is left to stop.
        _fadeCoroutine = null;
    }

    /// <summary>
    /// Callers yield this enumerator from their own coroutines, as Deck and DiscardPile do. It
    /// moves the world position and rotation; t runs from 0 to just under 1, so the end values are
    /// set exactly after the loop.
    /// </summary>
    public IEnumerator CardMoveAnimation(Vector3 startPosition, Vector3 endPosition, Vector3 startScale, Vector3 endScale, Quaternion startRotation, Quaternion endRotation, float overTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            float t = (Time.time - startTime) / overTime;
            transform.position = Vector3.Lerp(startPosition, endPosition, t);
            transform.localScale = Vector3.Lerp(startScale, endScale, t);
            transform.rotation = Quaternion.Lerp(startRotation, endRotation, t);
            yield return null;
        }
        transform.position = endPosition;
        transform.localScale = endScale;
        transform.rotation = endRotation;
    }

    public void ParentTransform(Transform parent)
    {
        // Passing false keeps the local values; they are then reset so the card sits centred on
        // the parent at unit scale and records that spot as its rest.
        transform.SetParent(parent, false);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
        _startPosition = transform.localPosition;
    }

    public void EnableRaycast()
    {
        _interactable = true;
        // The image's raycast target decides whether the pointer hits the card at all.
        _image.raycastTarget = true;
    }

    public void DisableRaycast()
    {
        _interactable = false;
        _image.raycastTarget = false;
    }

    public void BlockRaycast(bool enabled)
    {
        // Acts on the whole CanvasGroup, separately from the raycast target and the drag flag.
        _canvasGroup.blocksRaycasts = enabled;
    }

    public bool BeingDragged()
    {
        return _dragged;
    }

    public void PopUpImmiedietly()
    {
        // Shares its handle with the pulse, so starting either one stops the other.
        StopRunning(ref _popCoroutine);
        Container.localScale = Vector3.one;
        // The face jumps up at once, then after one second sinks back to rest over 0.2 seconds.
        Container.localPosition = new Vector3(0f, _popUpHeight, 0f);
        if (gameObject.activeInHierarchy)
        {
            _popCoroutine = StartCoroutine(SettleCoroutine(1f, 0.2f));
        }
    }

    private IEnumerator SettleCoroutine(float delay, float overTime)
    {
        yield return new WaitForSeconds(delay);
        Vector3 source = Container.localPosition;
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            Container.localPosition = Vector3.Lerp(source, Vector3.zero, (Time.time - startTime) / overTime);
            yield return null;
        }
        Container.localPosition = Vector3.zero;
        _popCoroutine = null;
    }

    public void PlayPopAnimation()
    {
        StopRunning(ref _popCoroutine);
        if (gameObject.activeInHierarchy)
        {
            _popCoroutine = StartCoroutine(PopCoroutine(2f));
        }
    }

    // Pulses the face until the card is picked up.
    private IEnumerator PopCoroutine(float speed)
    {
        while (!_dragged)
        {
            // PingPong over twice the time with a length of 0.2 keeps the scale between 1 and 1.2,
            // one full swing every 0.2 seconds.
            Container.localScale = Vector3.one * (1f + Mathf.PingPong(Time.time * speed, 0.2f));
            yield return null;
        }
        Container.localScale = Vector3.one;
        _popCoroutine = null;
    }

    /// <summary>
    /// An inactive card can't animate, so it snaps straight back to its rest.
    /// </summary>
    public void BackCardToStartPostion(float overTime)
    {
        _dragged = false;
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(BackCoroutine(overTime));
        }
        else
        {
            transform.localPosition = _startPosition;
        }
    }

    private IEnumerator BackCoroutine(float overTime)
    {
        Vector3 source = transform.localPosition;
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            transform.localPosition = Vector3.Lerp(source, _startPosition, (Time.time - startTime) / overTime);
            yield return null;
        }
        transform.localPosition = _startPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!_interactable)
        {
            return;
        }
        _dragged = true;
        // The position at the moment of pickup is where a rejected drop returns.
        _startPosition = transform.localPosition;
        // The hand stops catching the pointer, so the pile under the card can be found.
        UIManager.Instance.DisableRayCastLocalSlot();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_dragged)
        {
            return;
        }
        // The card follows the pointer's screen position.
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_dragged)
        {
            return;
        }
        _dragged = false;
        UIManager.Instance.EnableRayCastLocalSlot();

        // The card's position is compared in 2D. With a _dropDistance of 200, a release 150 units
        // from the pile counts as a drop.
        if (Vector2.Distance(transform.position, UIManager.Instance.GetDiscardPilePosition()) <= _dropDistance)
        {
            // The master answers by moving the card to the pile or sending it back.
            UIManager.OnCardDrop(Rank, Suit);
        }
        else if (!UIManager.Instance.CheckDiscardPileContains(this))
        {
            BackCardToStartPostion(_returnTime);
        }
    }

    private void OnDisable()
    {
        // Coroutines end with the object, so their handles and half-done effects are dropped.
        _fadeCoroutine = null;
        _popCoroutine = null;
        // Container reads _image, so the reset is skipped when there is no image.
        if (_image != null)
        {
            Container.localPosition = Vector3.zero;
            Container.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Stops the coroutine only if one is running, and clears the caller's field through the ref.
    /// </summary>
    private void StopRunning(ref Coroutine coroutine)
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }
}
