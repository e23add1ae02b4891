// Stand-in for the Colorful FX camera effects EffectsMgr holds (inert MonoBehaviours: only enabled is used); own code.
using UnityEngine;

namespace Colorful
{
    public class TVVignette : MonoBehaviour
    {
    }

    public class Sharpen : MonoBehaviour
    {
    }

    public class BilateralGaussianBlur : MonoBehaviour
    {
    }

    public class SmartSaturation : MonoBehaviour
    {
    }

    public class ContrastGain : MonoBehaviour
    {
    }

    public class BrightnessContrastGamma : MonoBehaviour
    {
    }

    public class LookupFilter3D : MonoBehaviour
    {
    }
}
