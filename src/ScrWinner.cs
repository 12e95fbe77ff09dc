/*
 * Runs the end-of-game results screen, which is hidden and shown through its CanvasGroup's alpha,
 * interactable and raycast flags. Show starts ShowCoroutine, which calls SetWinnerBoard to place
 * avatars and add one row per entry. The avatars go on a podium when there are more than two
 * entries, and on winner and loser spots otherwise. ShowCoroutine then plays the Show animation
 * and reacts to whether the local player came first or last before enabling input. Hide plays the
 * Hide animation, and HideCoroutine later destroys the avatars and rows and restores the materials
 * that the grayscale fade replaced. IsVisible is true whenever alpha is above zero.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;


[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class ScrWinner : MonoBehaviour
{
    /// <summary>
    /// Holds the podium spots, one per place. An entry's index picks its spot, and entries past the
    /// array length get no avatar in either layout.
    /// </summary>
    public GameObject[] WinnerContainers;
    public GameObject ScoreBoardRow;
    public VerticalLayoutGroup RowsLayout;
    private CanvasGroup _canvasGroup;
    [SerializeField] private Shader _grayShader;

    private Animator _animator;


    [SerializeField] private Button _homeBtn;
    [SerializeField] private Button _restartBtn;

    [SerializeField] private Transform _winnerTr;
    [SerializeField] private Transform _looserTr;
    [SerializeField] private Animator _winAnimationController;

    [SerializeField] private Transform _winnerPlatformTr;
    [SerializeField] private GameObject _winnerBoard;

    [SerializeField] private TextMeshProUGUI _resultText;
    [SerializeField] private TextMeshProUGUI _roundsText;
    [SerializeField] private TextMeshProUGUI _drawsText;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _canvasGroup = GetComponent<CanvasGroup>();
        // Both layouts start off; SetWinnerBoard turns on the one it uses, and HideCoroutine turns
        // both off again.
        _winnerPlatformTr.gameObject.SetActive(false);
        _winAnimationController.gameObject.SetActive(false);
    }

    public void Init()
    {
        // The screen starts fully hidden and unclickable. Show raises alpha and raycasts, but
        // interactable only comes back at the end of ShowCoroutine.
        _canvasGroup.alpha = 0;
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
        _resultText.SetText(UIStrings.GAME_RESULT);
    }

    private void SetWinnerBoard(List<ScoreboardItem> scoreboard) {
        _winnerBoard.SetActive(true);
        // More than two entries use the podium; two or fewer use the winner and loser animation.
        if (scoreboard.Count > 2) {
            _winnerPlatformTr.gameObject.SetActive(true);

            ShowPodium(scoreboard);
        }
        else {
            _winAnimationController.gameObject.SetActive(true);

            ShowAnimation(scoreboard);
        }

        for (int i = 0; i < scoreboard.Count; i++)
        {
            GameObject row = Instantiate(ScoreBoardRow, RowsLayout.transform);
            // Only the local player's row shows its background image.
            row.GetComponent<Image>().enabled = scoreboard[i].Local;
            TextMeshProUGUI[] rowTexts = row.GetComponentsInChildren<TextMeshProUGUI>();
            foreach (var item in rowTexts)
            {
                // The text named Nick gets the 1-based rank, a tab and the name, so the first
                // entry reads "1", a tab, then the name. Every other text gets the score followed
                // by a TextMeshPro sprite tag.
                item.text = (item.name == "Nick") ? (i + 1).ToString() + "\t" + scoreboard[i].PlayerName : scoreboard[i].Score+"<sprite=1>";
            }
        }
    }

    private void ShowAnimation(List<ScoreboardItem> scoreboard)
    {
        for (int i = 0; i < scoreboard.Count; i++)
        {
            int currPlayerIndx = scoreboard[i].PlayerId;
            if (i < WinnerContainers.Length)
            {
                GameObject winnerAvatar = PrefabManager.GetAvatar();
                // The first entry goes to the winner spot and all later ones to the loser spot;
                // passing false keeps the avatar's local transform relative to its new parent.
                if (i == 0)
                {
                    winnerAvatar.transform.SetParent(_winnerTr.transform, false);
                }
                else
                {
                    winnerAvatar.transform.SetParent(_looserTr.transform, false);
                }
                AvatarController avatarController = winnerAvatar.GetComponent<AvatarController>();
                avatarController.SetupAvatar(scoreboard[i].Avatar, false);

            }
        }

    }

    private void ShowPodium(List<ScoreboardItem> scoreboard)
    {
        for (int i = 0; i < scoreboard.Count; i++)
        {
            int currPlayerIndx = scoreboard[i].PlayerId;
            if (i < WinnerContainers.Length)
            {
                GameObject winnerAvatar = PrefabManager.GetAvatar();
                winnerAvatar.transform.SetParent(WinnerContainers[i].transform, false);
                AvatarController avatarController = winnerAvatar.GetComponent<AvatarController>();
                avatarController.SetupAvatar(scoreboard[i].Avatar, false);
                // First place plays Jump, and the others play Blink.
                if (i == 0)
                {
                    avatarController.PlayAnimController(AvatarAnimController.Animations.Jump, true);
                }
                else
                {
                    avatarController.PlayAnimController(AvatarAnimController.Animations.Blink, true);
                }
            }
        }
    }

    public void Show(List<ScoreboardItem> scoreboardItems)
    {
        _canvasGroup.alpha = 1;
        _canvasGroup.blocksRaycasts = true;
        _homeBtn.gameObject.SetActive(true);
        // Restart is offered only for tutorial, multiplayer and friends games.
        _restartBtn.gameObject.SetActive(GameManager.CurrGame.Type == GameType.TUTORIAL || GameManager.CurrGame.Type == GameType.MULTIPLAYER || GameManager.CurrGame.Type == GameType.FRIENDS);
        // Cancels a running show or hide coroutine so the two cannot overlap.
        StopAllCoroutines();
        StartCoroutine(ShowCoroutine(scoreboardItems));
        _roundsText.SetText(GameManager.CurrGame.LastStatistics.Rounds.ToString());
        _drawsText.SetText(GameManager.CurrGame.LastStatistics.Draws.ToString());
    }

    public void HideRestartButton() {
        _restartBtn.gameObject.SetActive(false);
    }

    IEnumerator ShowCoroutine(List<ScoreboardItem> scoreboardItems)
    {
        SetWinnerBoard(scoreboardItems);
        _animator.SetTrigger("Show");
        // Waiting one frame lets the Animator enter the Show state, so the length read next is
        // that of the Show clip.
        yield return null;
        yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
        // The list must hold at least one entry. A local first place plays the win sound and
        // confetti. Otherwise a local last place plays the lose sound and waits for a 0.5 s
        // grayscale fade. A single local entry counts as a win.
        if (scoreboardItems[0].Local)
        {
            AudioManager.PlaySound(Sounds.Win);
            ParticlesPlayer.Instance.PlayParticles(FxType.Confetti);
        }
        else if (scoreboardItems[scoreboardItems.Count-1].Local)
        {
            AudioManager.PlaySound(Sounds.Lose);
            yield return StartCoroutine(TurnOnGrayscale(0.5f));
        }

        UIManager.Instance.HideGameBoard();
        // Input stays off for 1.5 s after the game board is hidden, so after a loss the buttons
        // respond only after the animation length plus 2 s.
        yield return new WaitForSeconds(1.5f);
        _canvasGroup.interactable = true;
    }

    /// <summary>
    /// Stores the material each child Image had before the grayscale fade, so TurnOffGrayscale can
    /// put it back.
    /// </summary>
    Dictionary<Image, Material> _originalMaterials;
    Material _grayscale;
    IEnumerator TurnOnGrayscale(float overTime)
    {
        if (_originalMaterials != null && _originalMaterials.Count > 0)
        {
            _originalMaterials.Clear();
        }
        _originalMaterials = new Dictionary<Image, Material>();

        // One grayscale material is built from _grayShader on first use and reused by later fades.
        if (_grayscale == null)
            _grayscale = new Material(_grayShader);
        Material grayscale = _grayscale;
        // Every Image is recorded, but only those that are not raycast targets get the gray
        // material, so clickable images keep their colours.
        foreach (var item in GetComponentsInChildren<Image>()) {
            _originalMaterials.Add(item, item.material);
            if(!item.raycastTarget) {
                item.material = grayscale;
            }
        }


        // _EffectAmount ramps linearly from 0 to 1; for example, 0.25 s into a 0.5 s fade it is
        // 0.5. The last frame can end short of 1, so it is set to 1 after the loop.
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            grayscale.SetFloat("_EffectAmount", Mathf.Lerp(0f, 1f, (Time.time - startTime) / overTime));
            yield return null;
        }
        grayscale.SetFloat("_EffectAmount", 1);
    }

    void TurnOffGrayscale()
    {
        if (_originalMaterials != null)
        {
            foreach (var item in _originalMaterials.Keys)
            {
                item.material = _originalMaterials[item];
            }
        }
    }

    public void Hide()
    {
        // Returns early when the screen is already hidden, so the Hide trigger is not set twice.
        if (_canvasGroup.alpha == 0) return;
        _animator.SetTrigger("Hide");
        StopAllCoroutines();
        StartCoroutine(HideCoroutine());
    }

    IEnumerator HideCoroutine()
    {
        // The 0.1 s wait lets the Animator reach the Hide state. The second wait is that clip's
        // length less 0.15 s, so clean-up runs 0.05 s before the clip ends, at 0.95 s for a 1 s
        // clip.
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length - 0.15f);
        foreach (var item in WinnerContainers)
        {
            AvatarController[] avatars = item.GetComponentsInChildren<AvatarController>();
            foreach (var avatar in avatars)
            {
                GameObject.Destroy(avatar.gameObject);
            }
        }
        // GetComponentsInChildren includes the layout's own Transform, which is skipped so only
        // the rows are destroyed.
        foreach (Transform child in RowsLayout.GetComponentsInChildren<Transform>())
        {
            if (child != RowsLayout.transform)
            {
                Destroy(child.gameObject);
            }
        }
        AvatarController[] winnerAvatars = _winnerTr.GetComponentsInChildren<AvatarController>();
        foreach (AvatarController avatar in winnerAvatars)
        {
            GameObject.Destroy(avatar.gameObject);
        }
        AvatarController[] loserAvatars =_looserTr.GetComponentsInChildren<AvatarController>();
        foreach (AvatarController avatar in loserAvatars)
        {
            GameObject.Destroy(avatar.gameObject);
        }
        _winnerPlatformTr.gameObject.SetActive(false);
        _winAnimationController.gameObject.SetActive(false);

        _canvasGroup.alpha = 0;
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
        // The Grayscale image effect on the UI canvas camera, if present, is disabled along with
        // the material swap.
        if(UIManager.Instance.GetComponent<Canvas>().worldCamera.gameObject.GetComponent<Grayscale>() != null) {
            UIManager.Instance.GetComponent<Canvas>().worldCamera.gameObject.GetComponent<Grayscale>().enabled = false;
        }
        TurnOffGrayscale();
    }

    public void OnHomeClick()
    {
        // Input is turned off first, so a second click is ignored while UIManager handles the
        // first.
        _canvasGroup.interactable = false;
        UIManager.Instance.OnExit();
    }

    public void OnRestartClick()
    {
        _canvasGroup.interactable = false;
        UIManager.Instance.OnRestart();
    }
    public void OnNextClick()
    {
        _canvasGroup.interactable = false;
    }

    public bool IsVisible() {
        return _canvasGroup.alpha > 0;
    }
}
