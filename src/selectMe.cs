using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forces the UI focus onto this object the first frame after each enable. Clearing it first makes
/// the EventSystem pick up the new selection.
/// </summary>
public class selectMe : MonoBehaviour {

    bool active;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (!active)
        {
            Object.FindObjectOfType<EventSystem>().SetSelectedGameObject(null);
            Object.FindObjectOfType<EventSystem>().SetSelectedGameObject(this.gameObject);
            active = true;
            Debug.Log("wtf");
        }
	}

    void OnDisable()
    {
        active = false;
    }
}
