/*
 * Pages a grid of buttons, 12 per screen. Left and Right shift a target x by 15.49 units, and
 * Update eases the grid toward it. Update also enables each arrow only while a page exists in that
 * direction. DisableButtons leaves only the current page's buttons clickable.
 */
using UnityEngine;
using UnityEngine.UI;
public class scrollingMenu : MonoBehaviour {

	public Transform grid;
	public Button left;
	public Button right;
	
	int currentScreen = 1;
	
	float xPos;
	float xPosStart;
	int screenCount;
	
	bool started;

	void Start () {
		xPosStart = grid.position.x;

		currentScreen = 1;
		xPos = grid.position.x;

		left.interactable = false;
		
		// 25 children give CeilToInt(25/12f) = 3 screens. 0 children give 0, so right starts
		// disabled.
		screenCount = Mathf.CeilToInt (grid.childCount / 12f);

		DisableButtons ();

		started = true;
	}
	
	// Update is called once per frame
	void Update () {

		// Moves deltaTime*10 of the remaining distance each frame.
		grid.position = Vector3.Lerp (grid.position, new Vector3 (xPos, grid.position.y, grid.position.z), Time.deltaTime * 10f);

		if (currentScreen <= 1) {
			left.interactable = false;
		} else {
			left.interactable = true;
		}
		
		if (currentScreen >= screenCount) {
			right.interactable = false;
		} else {
			right.interactable = true;	
		}
	}
	
	public void Reset(){
		// Ignored until Start has recorded the starting position.
		if (started) {
			Debug.Log ("Reset");
			currentScreen = 1;
			xPos = xPosStart;
			
			left.interactable = false;
			
			DisableButtons ();
		}
	}
	
	/// <summary>
	/// There is no bound check here. Update keeps the left button disabled on page 1.
	/// </summary>
	public void Left(){
		currentScreen--;
		xPos += 15.49f;
		DisableButtons ();
	}
	
	public void Right(){
		Debug.Log ("Right");
		currentScreen++;
		xPos -= 15.49f;
		DisableButtons ();
	}
	

	void DisableButtons(){
		// Child i, counted from 1, sits on page CeilToInt(i/12f): children 1–12 on page 1 and
		// 13–24 on page 2. Every child needs a Button.
		for (int i = 1; i < grid.childCount + 1; i++) {
			//Buttons on same screen
			if (Mathf.CeilToInt(i / 12f) == currentScreen) {
				Debug.Log ("Enable Button CurrentScreen: " + currentScreen + "i: " + i);
				grid.GetChild (i - 1).GetComponent<Button> ().interactable = true;
			}
			//Buttons on the other screens
			else {
				grid.GetChild (i - 1).GetComponent<Button> ().interactable = false;
				Debug.Log ("Disable Button CurrentScreen: " + currentScreen + "i: " + i);
			}
			
		}

	}
}
