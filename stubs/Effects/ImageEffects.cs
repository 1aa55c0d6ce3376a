// Stands in for Unity's Standard Assets image effects Fisheye and VignetteAndChromaticAberration: their
// strength settings only, nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class Fisheye : UnityEngine.MonoBehaviour
    {
        public float strengthX = 0.05f;
        public float strengthY = 0.05f;
    }

    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
    {
        public float intensity = 0.036f;
        public float chromaticAberration = 0.2f;
    }
}
