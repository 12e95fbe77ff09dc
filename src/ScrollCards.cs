/*
 * Glides a Scrollbar toward 1 or 0 while a side is pressed, at one full bar length per second. It
 * stops on release and recentres at 0.5 when the object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollCards : MonoBehaviour {
    Scrollbar _scrollBar;
    private void Awake() {
        _scrollBar = GetComponent<Scrollbar>();
    }

    private void OnDisable() {
        _scrollBar.value = 0.5f;
    }

    IEnumerator MoveInDirection(float start, float end, float overTime) {
        float startTime = Time.time;
        while (Time.time < startTime + overTime) {
            _scrollBar.value = Mathf.Lerp(start, end, (Time.time - startTime) / overTime);
            yield return null;
        }
        _scrollBar.value = end;
    }

    public void OnPressRight() {
        float speed = 1;
        OnRelease();
        // The duration equals the distance left, so from 0.5 the move to 1 takes 0.5 s.
        StartCoroutine(MoveInDirection(_scrollBar.value, 1, (1-_scrollBar.value)*speed));
    }

    public void OnRelease() {
        StopAllCoroutines();
    }

    public void OnPressLeft() {
        float speed = 1;
        OnRelease();
        StartCoroutine(MoveInDirection(_scrollBar.value, 0, (_scrollBar.value) * speed));
    }
}
