/*
 * Shows a sprite chosen by encouragement type, then animates it over a given duration. The image
 * fades in during the first fifth, holds full opacity, and fades out during the last fifth, while
 * its scale grows from 1.1 to 1.6 the whole time. For example, with overTime 2 it fades in until
 * 0.4 s, holds until 1.6 s, then fades out by 2 s. Awake must run before ShowMessage, because the
 * image's starting color is captured there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EncouragementMessages : MonoBehaviour
{
    [SerializeField] Image _messageImage;
    [SerializeField] List<Encouragement> _messages;
    private Color _mColor;

    [System.Serializable]
    public class Encouragement
    {
        public Sprite Sprite;
        public EncouragementType Type;
    }

    void Awake()
    {
        // Keeps the inspector color so every message can start from it again, since the coroutine
        // leaves alpha at 0.
        _mColor = _messageImage.color;
    }

    public void ShowMessage(EncouragementType type, float overTime)
    {
        _messageImage.color = _mColor;
        // Uses the first entry whose Type matches, so each type that is shown needs an entry in
        // the list.
        _messageImage.overrideSprite = _messages.Find(x => x.Type == type).Sprite;
        _messageImage.SetNativeSize();
        _messageImage.enabled = true;
        // Cancels any fade still running, so a new message restarts the timing instead of two
        // loops writing alpha at once.
        StopAllCoroutines();
        StartCoroutine(PlayCoroutine(overTime));
    }

    IEnumerator PlayCoroutine(float overTime)
    {
        Color color = _messageImage.color;
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            if (startTime + overTime * 0.2f > Time.time)
            {
                color.a = Mathf.Lerp(0, 1, (Time.time - startTime) / (overTime * 0.2f));
            }
            else if (Time.time > (startTime + overTime * 0.8f))
            {
                color.a = Mathf.Lerp(1, 0, (Time.time - (startTime + overTime * 0.8f)) / (overTime * 0.2f));
            }
            else
            {
                color.a = 1;
            }

            _messageImage.transform.localScale = Vector3.one * Mathf.Lerp(1.1f, 1.6f, (Time.time - startTime) / (overTime));
            _messageImage.color = color;

            yield return null;
        }

        // Forces alpha to zero because the last frame inside the loop may stop just short of fully
        // transparent.
        color.a = 0;
        _messageImage.color = color;
        _messageImage.enabled = false;
    }

}
