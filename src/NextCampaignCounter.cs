using System;
using System.Collections;
using TMPro;
using UnityEngine;

// Counts down to the next campaign and calls back once the time is up.
public class NextCampaignCounter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;

    public void Init(TimeSpan timeLeft, Action callback)
    {
        StopAllCoroutines();
        StartCoroutine(CountDown(timeLeft, callback));
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    private IEnumerator CountDown(TimeSpan timeLeft, Action callback)
    {
        // The first second always passes, so a time already up does not call back at once.
        do
        {
            _text.text = UIStrings.NEXT_CAMPAIGN + " " + timeLeft.ToCustomString();
            yield return new WaitForSeconds(1f);
            timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
        }
        while (timeLeft > TimeSpan.Zero);

        _text.text = UIStrings.NEXT_CAMPAIGN + " " + TimeSpan.Zero.ToCustomString();
        callback();
    }
}
