/*
 * Attaches an effect to a target transform received through GetPlayer, copying its position each
 * frame and its rotation when followRot is set. Once the follow time passes effectTime, this
 * component removes itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class followPlayer : MonoBehaviour {

	public string effect = "";
	float life;
	Transform follow;
	public bool charge;
	List<Transform> targets = new List<Transform> ();

	public float effectTime;
	public bool followRot;
	public LayerMask mask;
	RaycastHit hit;
	Quaternion rot;

	float counter;
	void Start(){
		foreach (Collider2D each in gameObject.GetComponentsInChildren<Collider2D>()) {
			each.gameObject.layer = 8;
		}
	}

	void Update(){
		// An effectTime of 0 means no expiry. The counter grows only while a target is set.
		if (counter > effectTime && effectTime != 0) {
			DestroyObject(gameObject.GetComponent<followPlayer>());
		}
		if (follow != null) {
			transform.position = follow.position;

			counter += Time.deltaTime;
			if (followRot) {
				transform.rotation = follow.rotation;
			}
		}
	}

	Rigidbody2D rig;
	void GetPlayer(Transform target){
		follow = target;
		rig = follow.GetComponent<Rigidbody2D> ();
		if (charge) {
			rig.angularVelocity *= 3f;
			// Velocity is replaced rather than added to. At a deltaTime of 0.016 the new speed is
			// about 32 units along forward.
			rig.velocity *= 0.0f;
			rig.velocity = transform.forward * 2000f * Time.deltaTime;
		}
	}
}
