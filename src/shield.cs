/*
 * A short-lived shield burst. For its first 0.2 s it knocks back and damages each enemy player it
 * touches, once per player. At 0.3 s its colliders switch off, and after 1 s the whole root object
 * is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
public class shield : MonoBehaviour {
	List<Transform> targets = new List<Transform> ();
	float life;

	void Start(){

	}
	void Update () {
		gameObject.layer = 10;

		life += Time.deltaTime;
		if (this.life > 1) {
			Destroy(transform.root.gameObject);
		}
		if (this.life > .3){
			foreach (Collider2D each in gameObject.GetComponentsInChildren<Collider2D>()) {

				each.enabled = false;
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D other){
		// A hit needs a different root layer, the player tag, a different setColor team, and no
		// earlier hit by this shield.
		if (other.transform.root.gameObject.layer != transform.root.gameObject.layer && life < .2f && !targets.Contains (other.transform) && other.transform.tag == "player" && other.gameObject.GetComponent<Player>().team != transform.root.GetComponent<setColor>().team) {
			targets.Add(other.transform);
			
			// Knockback of 1500 along the direction from the shield to the target.
			other.gameObject.GetComponent<Rigidbody2D>().AddForce(Vector3.Normalize ((other.transform.position-transform.position))*1500);
			other.gameObject.GetComponent<Player>().TakeDamage(51f,transform.root.GetComponent<setColor>().team, Vector3.Normalize((other.transform.position-transform.position)));

			Camera.main.SendMessage("setShake", .5f);
			Camera.main.SendMessage("setFreeze", 51);
			Instantiate(Resources.Load("shieldO"), transform.position, transform.rotation);
		}
	}
}
