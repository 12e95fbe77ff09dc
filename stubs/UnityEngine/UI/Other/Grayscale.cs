// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects.Grayscale: plain headless replacement, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : MonoBehaviour
    {
    }
}
