/*
 * Each frame sets the particles' start rotation in radians from the root's Euler angle on the
 * flagged axis. If several flags are set, z overrides y, which overrides x.
 */
using UnityEngine;

public class particleRot : MonoBehaviour {
	ParticleSystem parts;
	public bool x,y,z;
	void Start(){
		parts = GetComponent<ParticleSystem> ();
	}

	void Update(){
		if (x) {
			parts.startRotation = transform.root.rotation.eulerAngles.x * Mathf.Deg2Rad;
		}
		if (y) {
			parts.startRotation = transform.root.rotation.eulerAngles.y * Mathf.Deg2Rad;
		}
		if (z) {
			parts.startRotation = transform.root.rotation.eulerAngles.z * Mathf.Deg2Rad;
		}
	}
}
