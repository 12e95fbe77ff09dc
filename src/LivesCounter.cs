using System;
using System.Collections;
using TMPro;
using UnityEngine;

// Shows the campaign lives, or while there are none the time until the next one.
public class LivesCounter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;

    public void Init(int lives, int max)
    {
        StopAllCoroutines();
        _text.text = string.Format("{0}/{1}", lives, max);
    }

    public void Init(TimeSpan timeLeft, Action callback)
    {
        StopAllCoroutines();
        StartCoroutine(CountDown(timeLeft, callback));
    }

    private IEnumerator CountDown(TimeSpan timeLeft, Action callback)
    {
        // The first second always passes, so a time already up does not call back at once.
        do
        {
            _text.text = timeLeft.ToCustomString();
            yield return new WaitForSeconds(1f);
            timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
        }
        while (timeLeft > TimeSpan.Zero);

        _text.text = TimeSpan.Zero.ToCustomString();
        callback();
    }
}
