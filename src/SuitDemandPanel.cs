/*
 * Builds four suit buttons on a radial layout, each showing that suit's sprite from the default
 * deck texture. A click reports the suit to UIManager and dims the other buttons. Show resets
 * every button, and UnlockDemand leaves only one suit clickable. Init must run before Set, because
 * it fetches the Canvas that Show and Hide toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SuitDemandPanel : MonoBehaviour {
	public StdRadialLayout Layout;
	public GameObject ButtonPrefab;
	[SerializeField]
	float _cellSize = 1f;
    private Canvas _canvas;
    List<SuitBtn> _buttons = new List<SuitBtn>();
    public class SuitBtn
    {
        public Suit Suit { get; private set; }
        public Button Btn { get; private set; }
        public Image SuitImage { get; private set; }
        public Color _btnColor;
        public Color _imgColor;

        public SuitBtn(Suit suit, Button btn, Sprite sprite)
        {
            this.Suit = suit;
            Btn = btn;
            _btnColor = btn.image.color;
            // GetComponentInChildren also checks the first child itself, so the image may sit on
            // that child or below it.
            SuitImage = Btn.transform.GetChild(0).GetComponentInChildren<Image>();
            _imgColor = SuitImage.color;
            SuitImage.sprite = sprite;
        }

        public void Enable()
        {
            Btn.enabled = true;
        }

        public void Disable()
        {
            Btn.enabled = false;
        }

        public void SetBtnAlpha(float alpha)
        {
            Btn.image.color = new Color(_btnColor.r, _btnColor.g, _btnColor.b, alpha);
            SuitImage.color = new Color(_imgColor.r, _imgColor.g, _imgColor.b, alpha);
        }

        /// <summary>
        /// Unlike the rank buttons, Reset leaves scale alone, since these buttons never animate.
        /// </summary>
        public void Reset()
        {
            Btn.enabled = true;
            Btn.image.color = _btnColor;
            SuitImage.color = _imgColor;
        }
    }

    public void Init()
    {
        _canvas = GetComponent<Canvas>();
        // Assumes the four suits are Suit values 0 to 3.
        for (int i = 0; i < 4; i++)
        {
            Suit demand = (Suit)i;
            GameObject button = Instantiate(ButtonPrefab);
            button.transform.SetParent(Layout.transform, false);
            button.transform.localScale = Vector3.one * _cellSize;
            Button btn = button.AddComponent<Button>();
            btn.targetGraphic = button.GetComponent<Image>();
            btn.onClick.AddListener(() => OnDemandClick(demand));
            Texture2D tex = PrefabManager.GetCustomDeckTexture(DeckPreset.Default, demand);
            // The sprite covers the whole texture, with its pivot at the centre.
            _buttons.Add(new SuitBtn(demand, btn, Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f)));
        }
        Hide();
    }

    public void OnDemandClick(Suit suit)
    {
        UIManager.Instance.OnSuitRequestButtonClick(suit);
        foreach (SuitBtn suitButton in _buttons)
        {
            if (suitButton.Suit == suit)
            {
                suitButton.Reset();
            }
            else
            {
                suitButton.SetBtnAlpha(0.5f);
            }
        }
    }

	public void Set(bool active) {
		if (active) {
            Show();
		} else {
            Hide();
		}
	}

    private void Hide()
    {
        _canvas.enabled = false;
	}

    private void Show()
    {
        _canvas.enabled = true;
        float overTime = 0.25f;
        GetComponent<AnimationExtension>().PlayBouncyOn(Vector2.zero, Vector2.one, overTime, 1.2f);
        foreach (SuitBtn suitButton in _buttons)
        {
            suitButton.Reset();
        }
    }

    /// <summary>
    /// A suit without a button leaves all four buttons disabled.
    /// </summary>
    public void UnlockDemand(Suit suit)
    {
        foreach (SuitBtn suitButton in _buttons)
        {
            if (suitButton.Suit == suit)
            {
                suitButton.Enable();
            }
            else
                suitButton.Disable();
        }
    }
}
