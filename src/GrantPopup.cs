/*
 * Presents queued rewards one at a time: avatar costumes first, then deck cards, then currency
 * amounts. Each ShowNextPopup call dims and disables the exit button, hides all three reward
 * views, and dequeues one item from the first non-empty queue in that order. The exit button comes
 * back right away for currency, after 1.5 seconds for a deck, and at the end of ShowCoroutine for
 * a costume. When every queue is empty the popup hides and, if currency was shown, refreshes the
 * top panel's silver and gold texts.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Animator))]
public class GrantPopup : Popup
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Body;

    [SerializeField]
    private AvatarController _avatar;

    private Animator _animator;
    /// <summary>
    /// Pending rewards; each ShowNextPopup call consumes at most one entry across all three queues.
    /// </summary>
    private Queue<CostumePreset> _grantsQueue = new Queue<CostumePreset>();
    private Queue<DeckPreset> _deckPresetQueue = new Queue<DeckPreset>();
    private Queue<CurrencyPopupInfo> _currencyQueue = new Queue<CurrencyPopupInfo>();
    private Rotation[] _rot;

    [SerializeField] private CurrencyController _currencyController;
    [SerializeField] private CardUnlockedController _cardUnlockedController;
    [SerializeField] private Button _exitButton;

    protected override void Awake()
    {
        base.Awake();

        _animator = GetComponent<Animator>();
        // These Rotation children are enabled while a reward shows and disabled on Hide.
        _rot = GetComponentsInChildren<Rotation>();
    }

    public override void Hide()
    {
        base.Hide();
        // Rebind resets the animator's bindings and state before it is disabled, so the next
        // ShowNextPopup re-enables it from a fresh state.
        _animator.Rebind();
        _animator.enabled = false;

        foreach (var rot in _rot)
        {
            rot.enabled = false;
        }
    }

    public void ShowCostumePreset(CostumePreset grant)
    {
        _grantsQueue.Enqueue(grant);
        ShowNextPopup();
    }

    public void ShowDeckPresetReward(List<DeckPreset> deckPresets)
    {
        // Replaces the deck queue, dropping any decks still pending, whereas ShowCurrency and
        // ShowCurriencies add to their queue.
        _deckPresetQueue = new Queue<DeckPreset>(deckPresets);
        ShowNextPopup();
    }

    public void ShowCostumePresets(List<CostumePreset> grants)
    {

        // Also replaces rather than appends, so costumes queued by ShowCostumePreset and not yet
        // shown are dropped.
        _grantsQueue = new Queue<CostumePreset>(grants);
        ShowNextPopup();
    }

    public void ShowCurrency(CurrencyType currency, int amount)
    {
        _currencyQueue.Enqueue(new CurrencyPopupInfo(currency, amount));
        ShowNextPopup();
    }

    public void ShowCurriencies(Dictionary<CurrencyType, int> currencies)
    {
        foreach (var currency in currencies)
        {
            _currencyQueue.Enqueue(new CurrencyPopupInfo(currency.Key, currency.Value));
        }

        ShowNextPopup();
    }

    private void HideAll()
    {
        _currencyController.Hide();
        _avatar.Hide();
        _cardUnlockedController.Hide();

    }

    /// <summary>
    /// Set when a currency reward is shown and cleared once the coin texts are refreshed, so the
    /// refresh runs only after a batch that contained currency.
    /// </summary>
    private bool _showCoins;

    private class CurrencyPopupInfo
    {
        public CurrencyPopupInfo(CurrencyType type, int amount)
        {
            _currencyType = type;
            _amount = amount;
        }
        public CurrencyType _currencyType { get; private set; }
        public int _amount { get; private set; }
    }

    public void ShowNextPopup()
    {
        AudioManager.PlaySound(Sounds.Click);
        _exitButton.interactable = false;
        // The exit button needs a CanvasGroup; it stays dimmed and disabled until the current
        // reward's presentation calls EnableExitButton.
        _exitButton.GetComponent<CanvasGroup>().alpha = 0.5f;
        Show();
        // Called after Show so that only the view for the reward dequeued below becomes visible.
        HideAll();

        foreach (var rot in _rot)
        {
            rot.enabled = true;
        }

        _animator.enabled = true;
        // Stops an avatar sequence or a deck reward's delay that is still running, so it cannot
        // enable the exit button for a later reward.
        StopAllCoroutines();
        CancelInvoke(nameof(EnableExitButton));
        if (_grantsQueue.Count > 0)
        {
            Debug.Log("AvatarQueque");
            _avatar.Show();
            Title.text = UIStrings.CONGRATULATION;
            Body.text = UIStrings.UNLOCKED_AVATAR;
            _avatar.SetupAvatar(PrefabManager.GetAvatarCostume(_grantsQueue.Dequeue()));
            StartCoroutine(ShowCoroutine());
        }
        else if (_deckPresetQueue.Count > 0)
        {
            Title.text = UIStrings.CONGRATULATION;
            Body.text = UIStrings.UNLOCKED_CARD;
            DeckPreset deckPreset = _deckPresetQueue.Dequeue();
            _cardUnlockedController.Show(deckPreset);

            Invoke(nameof(EnableExitButton), 1.5f);
        }
        else if (_currencyQueue.Count > 0)
        {
            _showCoins = true;
            Title.text = UIStrings.CONGRATULATION;

            CurrencyPopupInfo currencyInfo = _currencyQueue.Dequeue();

            // For an amount of 50 the body reads "+ 50"; the currency type goes only to the
            // currency controller.
            Body.text = "+ " + currencyInfo._amount;
            _currencyController.ShowCurrency(currencyInfo._currencyType);
            EnableExitButton();
        }
        else
        {
            Hide();
            Debug.Log("@else");
            if (_showCoins)
            {
                Debug.Log("@_showCoins");

                Singleton<TopPanel>.Instance.RefreshCoinsText(CurrencyType.Silver, Vector2.zero);
                Singleton<TopPanel>.Instance.RefreshCoinsText(CurrencyType.Gold, Vector2.zero);

                _showCoins = false;
            }
        }
    }

    private IEnumerator ShowCoroutine()
    {
        _avatar.FadeAvatar();
        // The three waits add up to 1.33 seconds from the fade to the exit button becoming usable.
        yield return new WaitForSeconds(0.5f);
        _avatar.UnFadeAvatar();
        yield return new WaitForSeconds(0.33f);
        ParticlesPlayer.Instance.PlayParticles(FxType.Confetti);
        yield return new WaitForSeconds(0.5f);
        EnableExitButton();
    }

    public void EnableExitButton()
    {
        _exitButton.GetComponent<CanvasGroup>().alpha = 1f;
        _exitButton.interactable = true;
    }

    public override PopupType GetPopupType()
    {
        return PopupType.Grant;
    }

    public void OnHideClick()
    {
        Hide();
        AudioManager.PlaySound(Sounds.Click);
    }
}
