// Stands in for the SE Natural Bloom demo's SENBDLGlobal and its main cube, whose glow colour the
// orbiting cubes invert.
using UnityEngine;

public static class SENBDLGlobal
{
    public static SENBDLMainCube mainCube;
}

public class SENBDLMainCube : MonoBehaviour
{
    public Color glowColor = Color.white;

    void Awake() { SENBDLGlobal.mainCube = this; }
}
