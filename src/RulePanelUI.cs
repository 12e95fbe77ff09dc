/*
 * Fills a panel that explains a card rule. Start sets up the child avatar with the Profesor preset
 * and plays its Blink animation. Init sets the function icon, the title, the body and the top
 * panel's colour. It adds a front-facing card to the layout for each card given. When the panel
 * explains Draw, each card that has a Draw function gets a badge with the number of cards it makes
 * a player draw.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RulePanelUI : MonoBehaviour
{
    private AvatarController _avatar;

    [SerializeField]
    private TextMeshProUGUI _title;

    [SerializeField]
    private TextMeshProUGUI _text;

    [SerializeField]
    private Image _functionIcon;

    [SerializeField]
    private GameObject _countPrefab;

    [SerializeField]
    private HorizontalLayoutGroup _cardsLayout;

    [SerializeField]
    private Image _topPanel;

    // Use this for initialization
    void Start()
    {
        // The avatar must sit on a child of this object.
        _avatar = GetComponentInChildren<AvatarController>();
        CostumePreset preset = CostumePreset.Profesor;
        _avatar.SetupAvatar(preset, false);
        _avatar.PlayAnimController(AvatarAnimController.Animations.Blink, true);
    }

    public void Init(FunctionType type, string title, string body, Color32 color, List<Card> cards)
    {
        _functionIcon.sprite = PrefabManager.GetFunctionSprtie(type);
        _title.text = title;
        _text.text = body;
        foreach (var card in cards)
        {
            // Each card comes from PrefabManager and is passed null.
            CardObject  cardObject = PrefabManager.GetCardObject(null);
            cardObject.Init(card.Rank, card.Suit, DeckPreset.Default, CardObject.CardSide.Front, 1f);
            // Passing false keeps the card's local transform, so the layout group places it.
            cardObject.transform.SetParent(_cardsLayout.transform,false);
            if (type == FunctionType.Draw)
            {
                // The card's functions are looked up twice, once to test for a Draw and once to
                // fetch the first Draw.
                if (GameRulesController.GetCardFunctions(card.Rank, card.Suit).Any(x => x.FunctionType == FunctionType.Draw))
                {
                    GameObject countBadge = Instantiate(_countPrefab, cardObject.transform);
                    // A Draw with HowManyCards of 2 shows "+2" on its badge.
                    countBadge.GetComponentInChildren<TextMeshProUGUI>().text = "+" + ((Draw)(GameRulesController.GetCardFunctions(card.Rank, card.Suit).Find(x => x.FunctionType == FunctionType.Draw))).HowManyCards;
                    // The badge keeps its x position and moves to a local y of -190 on the card.
                    countBadge.transform.localPosition = new Vector2(countBadge.transform.localPosition.x, -190);
                }

            }
            // Each card's container tilts 5 degrees about z.
            cardObject.Container.Rotate(new Vector3(0f, 0f, 5f));
        }
        // The colour is applied after all cards are added.
        _topPanel.color = color;
    }
}
