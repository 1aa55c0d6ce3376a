/*
 * Picks a random side, starts the blade 40 degrees one way on x, then each frame eases it toward
 * 40 degrees the other way.
 */
using UnityEngine;

public class katana : MonoBehaviour {
	public Transform rot;
	Vector3 to;

	void Start () {
		if (Random.value > .5f) {
			to = new Vector3(40,0,0);
			rot.localRotation = Quaternion.Euler(new Vector3(-40,0,0));
		}
		else{
			to = new Vector3(-40,0,0);
			rot.localRotation = Quaternion.Euler(new Vector3(40,0,0));
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The deltaTime*15 factor closes a fraction of the gap each frame, approaching the target
		// without landing on it exactly.
		rot.localRotation = Quaternion.Lerp (rot.localRotation, Quaternion.Euler (to), Time.deltaTime * 15f);
	}
}
