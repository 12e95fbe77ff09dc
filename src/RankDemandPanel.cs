/*
 * Builds a radial menu with one button for each rank the rules allow to be demanded. A click
 * reports the rank to UIManager and dims the other buttons. UnlockDemand leaves a single rank
 * clickable and can pulse its button. Init must run before Set, because Init fetches the Canvas
 * that Show and Hide toggle.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RankDemandPanel : MonoBehaviour {
	public StdRadialLayout Layout;
	public GameObject ButtonPrefab;
    [SerializeField]
    float _cellSize = 1f;
    private Canvas _canvas;
    List<RankBtn> _buttons = new List<RankBtn>();

    /// <summary>
    /// Records the button's and label's colours at construction, so dimming changes only alpha and
    /// Reset can restore the originals.
    /// </summary>
    public class RankBtn
    {
        public Rank Rank { get; private set; }
        public Button Btn { get; private set; }
        public TextMeshProUGUI Text { get; private set; }
       
        public Color _btnColor;
        public Color _textColor;
      
        public RankBtn(Rank rank, Button btn, string text)
        {
            this.Rank = rank;
            Btn = btn;
            _btnColor = btn.image.color;
            // The prefab needs a TextMeshProUGUI somewhere under it, or the next line throws.
            Text = Btn.transform.GetComponentInChildren<TextMeshProUGUI>();
            Text.text = text;
            _textColor = Text.color;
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
            Text.color = new Color(_textColor.r, _textColor.g, _textColor.b, alpha);
        }

        public void Reset()
        {
            Btn.enabled = true;
            Btn.image.color = _btnColor;
            Text.color = _textColor;
            // Restoring scale undoes any size left by the pop animation.
            Btn.transform.localScale = Vector2.one;
        }
    }

    public void Init()
    {
        _canvas = GetComponent<Canvas>();
        // Casting each index assumes Rank values run contiguously from 0 up to COUNT.
        for (int i = 0; i < (int)Rank.COUNT; i++)
        {
            Rank rank = (Rank)i;
            if (GameRulesController.CanRankBeDemanded(rank))
            {
                GameObject button = Instantiate(ButtonPrefab);
                button.transform.SetParent(Layout.transform, false);
                button.transform.localScale = Vector3.one * _cellSize;
                Button btn = button.AddComponent<Button>();
                btn.targetGraphic = button.GetComponent<Image>();
                // rank is declared inside the loop, so each listener captures its own value rather
                // than the last one.
                btn.onClick.AddListener(() => OnDemandClick(rank));
                _buttons.Add(new RankBtn(rank, btn, GameRulesController.GetRankName(rank)));
            }
        }

        Hide();
    }

    public void OnDemandClick(Rank rank)
    {
        UIManager.Instance.OnRankRequestButtonClick(rank);
        foreach (RankBtn rankBtn in _buttons)
        {
            if (rankBtn.Rank == rank)
            {
                rankBtn.Reset();
            }
            else
            {
                rankBtn.SetBtnAlpha(0.5f);
            }
        }
        // Stops the pop pulse; the chosen button's scale was already reset in the loop above.
        StopAllCoroutines();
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
        // Re-enabling the canvas plays a scale-in from zero to full size over 0.25 seconds.
        // Resetting every button then clears dimming and disabled state left from an earlier
        // demand.
        _canvas.enabled = true;
        float overTime = 0.25f;
        GetComponent<AnimationExtension>().PlayBouncyOn(Vector2.zero, Vector2.one, overTime, 1.2f);
        foreach(RankBtn rankBtn in _buttons)
        {
            rankBtn.Reset();
        }
    }

    /// <summary>
    /// If rank has no button, every button ends up disabled. Disabling stops clicks but leaves
    /// colours unchanged.
    /// </summary>
    public void UnlockDemand(Rank rank, bool playAnim)
    {
        foreach (RankBtn rankBtn in _buttons)
        {
            if (rankBtn.Rank == rank)
            {
                rankBtn.Enable();

                if(playAnim)
                    PlayPopAnimation(rankBtn.Btn.transform);
            }
            else
                rankBtn.Disable();
        }
    }

    public void PlayPopAnimation(Transform tr)
    {
        // Stopping first keeps only one pulse running at a time.
        StopAllCoroutines();
        StartCoroutine(PopAnimationCoroutine(tr, (Vector2)tr.localScale, 0.5f));
    }

    IEnumerator PopAnimationCoroutine(Transform tr, Vector2 source, float speed)
    {
        float startTime = Time.time;
        while (true)
        {
            // Scale swings between 1 and 1.4 with a 1.6 second cycle. At Time.time 1,
            // PingPong(0.5, 0.4) returns 0.3, giving scale 1.3. The loop runs until
            // StopAllCoroutines or the object is disabled.
            tr.localScale = Vector2.one + Vector2.one * Mathf.PingPong(Time.time * speed, 0.4f);
            yield return null;
        }
        
    }

    IEnumerator ShowCoroutine(float overTime)
    {
        StdRadialLayout layout = this.GetComponentInChildren<StdRadialLayout>();
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            // Sweeps the start angle from 200 down to 90; halfway through overTime it is 145.
            // After the loop it is set to exactly 90, because the last frame usually stops short.
            layout.StartAngle = Mathf.Lerp(200f, 90f, (Time.time - startTime) / overTime);
            layout.CalculateLayoutInputHorizontal();
            yield return null;
        }
        layout.StartAngle = 90f;
    }
	
}
