/*
 * Photon RPC that sets this object's rotation, then pushes the named child's Rigidbody2D forward
 * and upward.
 */
using UnityEngine;

public class rpcStartScript : Photon.MonoBehaviour {
	Rigidbody2D rig;
	[PunRPC]
	void rpcStart(Quaternion rot, int forwardForce, int upForce, string name){
		rig = transform.FindChild (name).gameObject.GetComponent<Rigidbody2D> ();
		transform.rotation = rot;
		// The integer Random.Range adds -50 to 49 to the forward force.
		rig.AddForce (transform.forward * (forwardForce + Random.Range(-50,50)));
		rig.AddForce (Vector3.up * upForce);
	}
}
