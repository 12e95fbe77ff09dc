using UnityEngine;

// Spins its object while enabled.
public class Rotation : MonoBehaviour
{
    [SerializeField] private float _speed = 45f;

    private void Update()
    {
        transform.Rotate(0f, 0f, _speed * Time.deltaTime);
    }
}
