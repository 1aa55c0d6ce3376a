/*
 * Flies the camera on a wandering orbit around the world origin, always looking at it, turning
 * about a random axis picked once in Start.
 */
using UnityEngine;

public class SENBDLCameraAnimation : MonoBehaviour {
	Vector3 randomRotation;
	Vector3 randomModRotation;

	// Use this for initialization
	void Start () {
		randomRotation = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		randomRotation = Vector3.Normalize(randomRotation);
		
		randomModRotation = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		randomModRotation = Vector3.Normalize(randomModRotation);
	}
	
	// Update is called once per frame
	void Update () {
		// Distance runs from 15 to 50: the cosine term goes 0 to 1 over a 30 s cycle, and cubing
		// keeps it near 15 longer.
		float mod = 15f + Mathf.Pow(Mathf.Cos(Time.time * Mathf.PI / 15f) * 0.5f + 0.5f, 3) * 35;
		Vector3 pos = Quaternion.Euler(randomRotation * Time.time * 25) * (Vector3.up * mod);
		transform.position = pos;
		transform.LookAt(Vector3.zero);
	}
}
