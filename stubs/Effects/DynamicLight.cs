// Stands in for the 2D Dynamic Lights asset's DynamicLight: the material it lights with, nothing is drawn.
public class DynamicLight : UnityEngine.MonoBehaviour
{
    public UnityEngine.Material lightMaterial;
}
