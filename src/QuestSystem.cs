/*
 * Holds quest data and the panel that draws it. In quest mode the panel shows progress against
 * cap, glows when progress equals cap, and enables its button once the cap is reached. In
 * countdown mode it shows a per-second timer to the next quest and fires a callback once it runs
 * out. Each Init stops the panel's running coroutines first, so glow or timer loops from an
 * earlier Init do not carry over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class QuestsReward
{
    public int id { get; set; }
    public int cap { get; set; }
    public int sc { get; set; }
    public int gc { get; set; }
    public int currProgress { get; set; }
}

[Serializable]
public class Quest
{
    public string type { get; set; }
    public int requirements { get; set; }
    public int cap { get; set; }
    public int currProgress { get; set; }

    /// <summary>
    /// Upper-cases the stored type string and passes WIN_QUICK_MATCH as the default to ToEnum.
    /// </summary>
    public QuestType QuestType
    {
        get { return type.ToUpper().ToEnum<QuestType>(global::QuestType.WIN_QUICK_MATCH); }
    }

    /// <summary>
    /// Adds the delta without clamping, so progress can go past cap.
    /// </summary>
    public void UpdateProgress(int progress)
    {
        currProgress += progress;
    }
}

public class QuestPanel : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI _title;
    [SerializeField]
    TextMeshProUGUI _progressText;
    [SerializeField]
    Image _progress;
    [SerializeField]
    CanvasGroup _glowFx;

    public Quest _quest { get; private set; }
    Action _callback;


    /// <summary>
    /// Example: progress 3 with cap 5 shows "3/5" and a 0.6 fill, with no glow and the button
    /// disabled. The title comes from the UIStrings entry "CHALLENGE_" plus the quest type, with
    /// every "#" replaced by requirements.
    /// </summary>
    public void Init(Quest quest, Action<QuestPanel> callback)
    {
        StopAllCoroutines();
        _quest = quest;

        _progressText.SetText(string.Format("{0}/{1}", quest.currProgress, quest.cap));

        string result = UIStrings.GetPopertyValue("CHALLENGE_" + quest.QuestType.ToString());
        result = result.Replace("#", quest.requirements.ToString());
        _title.SetText(result.ToUpper());



        Debug.Log("quest.currProgress: " + quest.currProgress + ", quest repeats: " + quest.cap);
        // progress fill
        _progress.fillAmount = (float)quest.currProgress / quest.cap;

        var progressAtCap = quest.currProgress == quest.cap;
        _glowFx.gameObject.SetActive(true);

        if (progressAtCap)
        {
            StartCoroutine(Flash(_glowFx, 0.4f));
        }
        else
        {
            _glowFx.alpha = 0f;
        }

        var button = GetComponent<Button>();
        button.interactable = quest.currProgress >= quest.cap;
        // The listener of an earlier Init is removed, so one click fires the callback once.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            callback(this);
        });
    }

    /// <summary>
    /// Countdown mode: shows "0/0", an empty fill, no glow and a disabled button. The target time
    /// is measured against Loader's current time, not the device clock.
    /// </summary>
    public void Init(DateTime time, Action callback)
    {
        StopAllCoroutines();
        _callback = callback;
        _progress.fillAmount = 0f;

        _progressText.SetText(string.Format("{0}/{1}", 0, 0));

        _glowFx.gameObject.SetActive(false);

        var button = GetComponent<Button>();
        button.interactable = false;

        var difference = time.Subtract(Loader.Instance.GetCurrentDateTime());
        StartCoroutine(StartCount(difference));
    }



    /// <summary>
    /// The span shown is ts before each one-second wait, and the callback fires on the tick after
    /// zero is shown. Example: a 2 s span shows 2, 1 and 0, and the callback runs about 3 s after
    /// start. The callback is cleared after running, so it fires once.
    /// </summary>
    IEnumerator StartCount(TimeSpan timespan)
    {
        Debug.Log(timespan);
        var ts = timespan;
        while (true)
        {
            _title.text = UIStrings.NEW_QUEST_IN.ToUpper() + " " + ts.ToCustomString();
            yield return new WaitForSeconds(1f);
            // Ends at zero; a negative span also ends it after one second.
            if (ts.Days <= 0 && ts.Hours <= 0 && ts.Minutes <= 0 && ts.Seconds <= 0)
            {
                if (_callback != null)
                {
                    Debug.Log("Out of time, make callback!");
                    _callback();
                    _callback = null;
                }

                break;
            }
            ts = ts.Subtract(TimeSpan.FromSeconds(1));
        }

        _title.text = UIStrings.NEW_QUEST_IN.ToUpper() + " " + TimeSpan.Zero.ToCustomString();
    }

    /// <summary>
    /// Moves alpha 0→1 over overTime, holds 0.2 s, then moves 1→0, and repeats until a later Init
    /// stops the panel's coroutines.
    /// </summary>
    IEnumerator Flash(CanvasGroup canvasGroup, float overTime)
    {
        float source = 0f;
        float destination = 1f;

        while (true)
        {
            float startTime = Time.time;
            while (Time.time < startTime + overTime)
            {
                canvasGroup.alpha = Mathf.Lerp(source, destination, (Time.time - startTime) / overTime);

                yield return null;
            }


            canvasGroup.alpha = destination;
            // Switch from source to destination.
            float tmp = source;
            source = destination;
            destination = tmp;

            yield return new WaitForSeconds(0.2f);
        }
    }

    public void Play(Vector2 target, float overTime, Action callback)
    {
        var button = GetComponent<Button>();
        button.interactable = false;
    }
}
