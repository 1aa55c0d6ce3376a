// Stands in for Unity's Standard Assets image effects Fisheye and VignetteAndChromaticAberration: their
// strength settings only, nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class Fisheye : UnityEngine.MonoBehaviour
    {
        public float strengthX;
        public float strengthY;
    }

    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
    {
        public float intensity;
        public float chromaticAberration;
    }
}
