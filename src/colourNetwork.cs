/*
 * Photon-networked behaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class colourNetwork : Photon.MonoBehaviour {

	void Start () {


	}
	
	void Update () {
		
	}
}
