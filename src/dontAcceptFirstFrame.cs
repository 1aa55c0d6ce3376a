/*
 * Turns the EventSystem on in any frame where gam.firstFrame is false, and never turns it off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
 
 
public class dontAcceptFirstFrame : MonoBehaviour {
	public gameManager gam;
	public EventSystem eve;
	void Start () {
	}
	
	void Update () {
		if(!gam.firstFrame){
			eve.enabled=true;
		}
	}

}
