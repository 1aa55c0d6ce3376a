/*
 * Component with a private SetC(Color) method, reachable through SendMessage.
 */
using UnityEngine;

public class lightC : MonoBehaviour {

	void SetC(Color color){

	}

}
