/*
 * Plays a bounce-and-collect effect for a UI item image. Play puts the item back at the position
 * Start saved, and takes the ground height from that position. It then picks a random yaw and
 * horizontal speed and overwrites the serialized gravity, bounce and sleep values. The coroutine
 * waits for the delay and shows the image at the source point. It bounces the image until the
 * velocity dies down, then slides it to the destination over half a second and hides it. Update
 * spins the transform on its own, whatever the coroutine is doing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemAnimation : MonoBehaviour
{

    private Transform tr;
    private float groundPos;
    private Vector2 _startPosition;

    private Image _image;
    Vector3 velocity = Vector3.zero;

    [SerializeField]
    private float sleepThreshold = 0.0025f;

    [SerializeField]
    private float bounceCooef = 0.6f;

    [SerializeField]
    private float gravity = -9.8f;

    private void Awake()
    {
        _image = GetComponent<Image>();
    }

    private void Start()
    {
        _startPosition = transform.position;
    }

    void Update()
    {
        transform.Rotate(Vector3.up, 10);
    }

    public void Play(float delay,Vector2 source, Vector2 destination)
    {
        transform.position = _startPosition;
        _image.enabled = false;
        // The ground is the local height of the start position, so Play must come after Start has
        // stored it.
        groundPos = transform.localPosition.y;
        tr = transform;

        Quaternion q = Quaternion.identity;
        q.eulerAngles = new Vector3(transform.localRotation.eulerAngles.x, UnityEngine.Random.Range(0, 70), transform.localRotation.eulerAngles.z);
        transform.localRotation = q;
        float horizontalSpeedRange = 50f;
        // The random term lies in [-25, 25). For example, a roll of 40 gives a speed of 15 along
        // forward, and a roll of 5 gives -20. After that, y is set to a fixed launch of 140 and z
        // to 0.
        velocity = tr.forward * (UnityEngine.Random.Range(0f, horizontalSpeedRange) - horizontalSpeedRange * 0.5f);
        velocity.y = 140f;
        velocity.z = 0;
        gravity = -180f;
        bounceCooef = 0.3f;
        sleepThreshold = 7.4f;
        StartCoroutine(BouncyCourutine(delay, source,destination));
    }

    IEnumerator BouncyCourutine(float delay, Vector2 startPosition,Vector2 destination)
    {
        yield return new WaitForSeconds(delay);
        _image.enabled = true;
        transform.position = startPosition;
        // The loop stops once the speed squared is 7.4 or less, which is a speed of about 2.72.
        while (velocity.sqrMagnitude > sleepThreshold)
        {
            // Gravity acts only above the ground, so an item that rests on it does not build up
            // downward speed.
            if (tr.localPosition.y > groundPos)
            {
                velocity.y += gravity * (Time.deltaTime * 2f);
            }

            // Time is doubled here and for gravity, so the arc plays at twice real time.
            tr.position += velocity * (Time.deltaTime * 2f);

            //Collision with ground
            if (tr.localPosition.y <= groundPos)
            {

                tr.localPosition = new Vector3(tr.localPosition.x, groundPos, tr.localPosition.z);
                // The hit turns the vertical speed around and scales the whole vector by 0.3. An
                // upward speed of 140 drops to 42 after one bounce.
                velocity.y = -velocity.y;
                velocity *= bounceCooef;
            }
            yield return null;
        }
        Vector2 source = transform.position;
        float overTime = 0.5f;
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            transform.position = Vector2.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null;
        }
        // The lerp stops just short of t = 1, so the final position is set exactly.
        transform.position = destination;
        _image.enabled = false;
    }

    public void OverrideSprite(Sprite sprite)
    {
        _image.sprite = sprite;
    }
}
