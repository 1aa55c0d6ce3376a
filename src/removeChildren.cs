/*
 * Each frame that custom is inactive in the hierarchy, destroys every active Button object under
 * this one, including this object if it has a Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class removeChildren : MonoBehaviour {

	public GameObject custom;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (!custom.activeInHierarchy) {
			Debug.Log("DISABLED!!");
			foreach (Button each in gameObject.GetComponentsInChildren<Button>()){
				Destroy(each.gameObject);
			}
		}
	}
}
