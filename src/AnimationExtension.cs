/*
 * Animates the local scale of its object with coroutines timed by Time.time. A ping-pong pulse
 * swings from a saved base scale and puts it back when it ends, is stopped or the object is
 * disabled; a bouncy pop moves from one scale past the target and settles on it, or jumps straight
 * to the target on an inactive object.
 */
using System.Collections;
using UnityEngine;

// Small scale animations run on the game clock.
public class AnimationExtension : MonoBehaviour
{
    public enum Animations
    {
        PingPong
    }

    private Coroutine _pingPong;
    private Coroutine _bouncy;
    private Vector3 _baseScale;

    public void PlayPingPong(float overTime, Vector2 amplitude)
    {
        // Stopping first restores the old base scale, so a restart doesn't take a mid-pulse scale
        // as its new base.
        StopAnimation(Animations.PingPong);
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        _baseScale = transform.localScale;
        _pingPong = StartCoroutine(PingPongCoroutine(overTime, amplitude));
    }

    // Each pulse lasts one second: out by the amplitude and back.
    private IEnumerator PingPongCoroutine(float overTime, Vector2 amplitude)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            // Example: 0.25 s in, t is 0.5, so an amplitude of (0.1, 0.1) adds 0.05 to x and y.
            float t = Mathf.PingPong((Time.time - startTime) * 2f, 1f);
            transform.localScale = _baseScale + (Vector3)(amplitude * t);
            yield return null;
        }
        transform.localScale = _baseScale;
        _pingPong = null;
    }

    public void StopAnimation(Animations animation)
    {
        if (animation == Animations.PingPong && _pingPong != null)
        {
            StopCoroutine(_pingPong);
            _pingPong = null;
            transform.localScale = _baseScale;
        }
    }

    public void PlayBouncyOn(Vector2 from, Vector2 to, float overTime, float overshoot)
    {
        if (_bouncy != null)
        {
            StopCoroutine(_bouncy);
            _bouncy = null;
        }
        if (!gameObject.activeInHierarchy)
        {
            transform.localScale = new Vector3(to.x, to.y, 1f);
            return;
        }
        _bouncy = StartCoroutine(BouncyCoroutine(from, to, overTime, overshoot));
    }

    // Grows past the target by the overshoot in the first 70% of the time, then settles on it.
    private IEnumerator BouncyCoroutine(Vector2 from, Vector2 to, float overTime, float overshoot)
    {
        // Example: a target of (1, 1) with overshoot 1.2 peaks at (1.2, 1.2) once 70% of the time
        // has passed.
        Vector2 peak = to * overshoot;
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            float t = (Time.time - startTime) / overTime;
            Vector2 scale = t < 0.7f ? Vector2.Lerp(from, peak, t / 0.7f) : Vector2.Lerp(peak, to, (t - 0.7f) / 0.3f);
            transform.localScale = new Vector3(scale.x, scale.y, 1f);
            yield return null;
        }
        transform.localScale = new Vector3(to.x, to.y, 1f);
        _bouncy = null;
    }

    private void OnDisable()
    {
        // Deactivating the object stops its coroutines, so the handles are dropped; only the pulse
        // restores its scale here.
        if (_pingPong != null)
        {
            _pingPong = null;
            transform.localScale = _baseScale;
        }
        _bouncy = null;
    }
}
