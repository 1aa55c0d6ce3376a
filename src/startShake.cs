using UnityEngine;

/// <summary>
/// Shakes the main camera once when it spawns.
/// </summary>
public class startShake : MonoBehaviour {
    public float shake;

	// Use this for initialization
	void Start () {
        Camera.main.SendMessage("setShake", shake);
	}
}
