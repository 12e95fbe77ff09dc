/*
 * Animates an experience gain on a level bar. Show makes the popup visible, restarts the
 * coroutines and resets the avatar's effect. ShowCoroutine converts both exp values to levels,
 * sets the starting fill, waits for the current animator state's length and then starts
 * FillLevelCoroutine. That coroutine fills the bar once per level crossed and then to the final
 * fraction, and each full fill raises the shown level and plays the avatar's jump and AvatarFx
 * glow.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class LevelUpPopup : Popup
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Body;
    public AvatarController Avatar;
    private Queue<CostumePreset> _grantsQueue;
    private Animator _animator;
    [SerializeField] private Button ExitBtn;

    [SerializeField] Image _levelBar;

    private Rotation[] _rot;

    protected override void Awake()
    {
        base.Awake();
        _animator = GetComponent<Animator>();
        _rot = GetComponentsInChildren<Rotation>();
    }

    public override void Hide()
    {
        base.Hide();
        GetComponent<Animator>().Rebind();
        _animator.enabled = false;
        foreach (var rot in _rot)
        {
            rot.enabled = false;
        }
    }

    public void Show(uint fromExp, uint toExp)
    {
        Debug.Log("fromExp: " + fromExp + ", toExp: " + toExp);
        Show();
        _animator.enabled = true;

        foreach (var rot in _rot)
        {
            rot.enabled = true;
        }

        // Stops a fill still running from an earlier Show, so two coroutines never drive the bar
        // and texts at once.
        StopAllCoroutines();
        StartCoroutine(ShowCoroutine(fromExp, toExp));

        var mat = Avatar.AnimController.GetComponentInChildren<Image>().material;
        mat.SetFloat("_EffectAmount", 0.0f);

        var rotations = GetComponentsInChildren<Rotation>();

        foreach (var r in rotations)
        {
            r.enabled = true;

        }
    }

    private IEnumerator ShowCoroutine(uint fromExp, uint toExp)
    {
        int currentXp = (int)fromExp;
        int nextXp = (int)toExp;
        Debug.Log("fromExp: " + currentXp + ", toExp: " + nextXp);

        int startLv = ProfileManager.ConvertExpToLevel(currentXp);
        int destinationLv = ProfileManager.ConvertExpToLevel(nextXp);

        // Displayed levels are one higher than the values ConvertExpToLevel returns.
        Title.text = UIStrings.LVL + " " + (startLv + 1);
        Body.text = UIStrings.EXP_POINTS + ":\n" + currentXp + "/" + nextXp;

        Avatar.SetupAvatar(ProfileManager.GetCurrentProfile().Avatar);

        int expToCurrLv = ProfileManager.ConvertLvToExp(startLv);
        // The bar spans one level: start is the fraction of the start level, end the number of
        // levels crossed plus the fraction of the destination level.
        int expToNextLv = ProfileManager.ConvertLvToExp(startLv + 1);
        int expDiff = expToNextLv - expToCurrLv;
        int expToDestinationLv = ProfileManager.ConvertLvToExp(destinationLv);

        // The integer part of end is the number of level-ups to animate. For example, end = 2.4
        // means two full fills, then 0.4.
        float start = (float)(currentXp - expToCurrLv) / expDiff;
        // Example: if levels 2, 3 and 4 start at 100, 200 and 350 exp, going from 150 to 275 gives
        // start = 50/100 = 0.5 and end = (3 - 2) + 75/150 = 1.5.
        float end = destinationLv - startLv + (float)(nextXp - expToDestinationLv) / (ProfileManager.ConvertLvToExp(destinationLv + 1) - expToDestinationLv);

        _levelBar.fillAmount = start;

        yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
        StartCoroutine(FillLevelCoroutine(startLv, start, end, currentXp, nextXp, 5.0f));

    }

    private IEnumerator FillLevelCoroutine(int startLv, float start, float end, float startXp, float endXp, float phaseTime)
    {
        // With start 0.5 and end 1.5, p is 1: pass 0 fills from 0.5 to 1, and pass 1 fills from 0
        // to 0.5.
        int p = (int)end;
        float tempEnd = end - p;
        float tempStart = start;
        float currValue = start;

        for (int i = 0; i <= p; i++)
        {
            var startTime = Time.time;

            var targetFill = i == p ? tempEnd : 1f;

            float endValue = i == p ? endXp : ProfileManager.ConvertLvToExp(startLv + (i + 1));

            // Only the first pass starts part-way, so each pass lasts phaseTime times the share of
            // the bar it covers. At 5 seconds per full bar, each half above takes 2.5 seconds, and
            // a span of zero skips the loop.
            var fillSpan = i == 0 ? targetFill - start : targetFill;

            var currPhaseTime = phaseTime * fillSpan;
            float fill = 0f;

            while (Time.time < startTime + currPhaseTime)
            {
                fill = Mathf.Lerp(tempStart, targetFill, (Time.time - startTime) / currPhaseTime);
                _levelBar.fillAmount = fill;

                currValue = Mathf.Lerp(startXp, endValue, (Time.time - startTime) / currPhaseTime);

                // The denominator is the exp at which the next level starts; the counter lerps
                // from this level's start toward it, or toward endXp on the last pass.
                Body.text = UIStrings.EXP_POINTS + ":\n" + ((int)currValue) + "/" + ProfileManager.ConvertLvToExp(startLv + (i + 1));

                yield return null;
            }

            // Later passes start from an empty bar and from the exp threshold of the level just
            // reached.
            tempStart = 0f;
            startXp = ProfileManager.ConvertLvToExp(startLv + (i + 1));

            if (i != p)
            {
                Title.text = UIStrings.LVL + " " + (startLv + (i + 2));
                Avatar.PlayAnimController(AvatarAnimController.Animations.Jump, false);
                StartCoroutine(AvatarFx(1f));
            }

        }

        // Sets the body to exact values, since the last frame inside the loop can stop short of
        // endXp.
        Body.SetText(UIStrings.EXP_POINTS + ":\n" + endXp + "/" + ProfileManager.ConvertLvToExp(startLv + p + 1));
    }

    public IEnumerator AvatarFx(float overTime)
    {
        var mat = Avatar.AnimController.GetComponentInChildren<Image>().material;
        var startTime = Time.time;
        // The effect rises from 0 to 1 over the first half of overTime, falls back over the second
        // half, and is forced to 0 at the end.
        var up = overTime / 2;
        while (Time.time < startTime + up)
        {
            mat.SetFloat("_EffectAmount", Mathf.Lerp(0f, 1f, (Time.time - startTime) / up));
            yield return null;
        }
        startTime = Time.time;
        while (Time.time < startTime + up)
        {
            mat.SetFloat("_EffectAmount", Mathf.Lerp(1f, 0f, (Time.time - startTime) / up));
            yield return null;
        }
        mat.SetFloat("_EffectAmount", 0f);
    }

    public override PopupType GetPopupType()
    {
        return PopupType.Levelup;
    }
}
