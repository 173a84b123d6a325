// Stand-in for Unity Standard Assets' GlobalFog image effect: a camera component that can be switched off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class GlobalFog : MonoBehaviour
    {
    }
}
