/*
 * On its first Update only, sends Freeze to each player on another team, taken from setColor. A
 * player is frozen only if it is within 8 units, within 30 degrees of forward, and first hit by a
 * ray whose hit root is that player. Each frozen player also shakes the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class freeze : MonoBehaviour {
	float life;
	List<Transform> targets = new List<Transform> ();
	public LayerMask mask;
	bool done;
	void Start(){
		// The mask covers every layer except this object's own, so the ray skips it.
		mask =~(1 << gameObject.layer);
	}


	void Update () {
		if (!done) {
			done = true;
			foreach (GameObject each in GameObject.FindGameObjectsWithTag("player")){

				if (each.transform.root.gameObject.GetComponent<Player>().team != gameObject.GetComponent<setColor>().team){
					RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector3.Normalize(each.transform.position-transform.position), 100f, mask);
					if (Vector3.Angle(transform.forward, Vector3.Normalize(each.transform.position-transform.position)) < 30f && !targets.Contains(each.transform) && hit.transform != null && hit.transform.root == each.transform && Vector3.Distance(transform.position, each.transform.position) < 8f){
						targets.Add(each.transform);
						// Strength falls with distance and is clamped to 0.25–1. At 3 units,
						// (8-3)/2.5 = 2 is clamped to 1. At 7 units it is 0.4.
						each.transform.SendMessage("Freeze", Mathf.Clamp((8f-Vector3.Distance(transform.position, each.transform.position))/2.5f, 0.25f, 1f));

						Camera.main.SendMessage("setShake", .7f);
					}
				}
			}
		}
	}
}
