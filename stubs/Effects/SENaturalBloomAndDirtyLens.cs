// Stands in for the SE Natural Bloom & Dirty Lens image effect: its bloom strength only, nothing is drawn.
public class SENaturalBloomAndDirtyLens : UnityEngine.MonoBehaviour
{
    public float bloomIntensity;
}
