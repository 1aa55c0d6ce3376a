/*
 * Switches a player between a start phase and play, using the game manager's playTime. Before 4
 * seconds the player may look and jump but not fire, and its label shows a number taken from its
 * layer. After that it may fire and the label clears.
 */
using UnityEngine;
using UnityEngine.UI;

public class enablePlayer : MonoBehaviour {

	public Player play;
	gameManager gam;
	public Text text;
	bool firstFrame = true;

	void Start () {
		gam = GameObject.Find ("GameManager").GetComponent<gameManager> ();
		// Early in a round, this starts the startText countdown.
		if (gam.playTime < 6) {
			gam.gameObject.GetComponent<startText>().setText();
		}
		text.color = GetComponent<Player> ().color;
	}
	
	void Update () {

		// firstFrame forces at least one pass through the start branch, even when playTime already
		// exceeds 4.
		if (gam.playTime > 4f && !firstFrame) {

			play.canLookJump = false;
			play.canFire = true;
			text.text = "";
		}
		else {
			if (gam.playing) {
				// Layer 21 shows as 1 and layer 22 as 2. Resetting the parent's rotation keeps the
				// label upright.
				text.text = (gameObject.layer - 20).ToString ();
				text.transform.parent.rotation = Quaternion.identity;
			}
			play.canLookJump = true;
			play.canFire = false;

			firstFrame = false;

		}
	}
}
