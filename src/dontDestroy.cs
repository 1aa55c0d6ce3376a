using UnityEngine;

public class dontDestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Keeps this object through later scene loads, once its Start has run.
		DontDestroyOnLoad(gameObject);
	}
}
