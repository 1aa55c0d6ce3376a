/*
 * Shows the start countdown that setText triggers with 3.5 s. The panel first grows to full
 * height, then the timer counts down with a sound and camera shake. Once the timer runs out, the
 * panel shrinks and the text clears. firstShake resets whenever the game is not playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class startText : MonoBehaviour {
	public Transform panel;
	public Text text;
	
	float growTime;
	gameManager gam;
	string tmpText;
	bool firstShake;
	void Start () {
		gam = GameObject.Find ("GameManager").GetComponent<gameManager>();

	}
	
	void Update () {
		if (!gam.playing) {
			firstShake = false;
		}
		if (growTime > 0) {
			if (panel.localScale.y < 1) {
				// Grows 2 per second, so from 0 the panel fills in about 0.5 s while growTime
				// holds.
				panel.localScale = new Vector3(12, panel.localScale.y + Time.deltaTime*2, 12);
			} else {
				if (!firstShake) {
					Shake();
					firstShake = true;
				}
				growTime -= Time.deltaTime;
				
				if (growTime > 3){ 
					text.text = "3";
				}
				else {
					// F0 rounds, so 2.6 shows 3, 2.4 shows 2 and 0.3 shows 0. The shake on a
					// change therefore starts at 2.
					text.text = growTime.ToString ("F0");
					//Shake on number
					if (tmpText != text.text && int.Parse(text.text) < 3) {
						Shake ();
					}
					
					tmpText = text.text;
				}
			}
		} else {
			if (panel.localScale.y > 0) {
				panel.localScale = new Vector3(12, panel.localScale.y - Time.deltaTime*2, 12);
				text.text = "";
			} else {
				// The final collapse sets x and z to 1, not 12.
				panel.localScale = new Vector3(1, 0, 1);
			}
		}
	}

	public void setText(){
		growTime = 3.5f;
	}
	public void Shake(){
		text.transform.GetComponent<AudioSource>().PlayOneShot(text.transform.GetComponent<AudioSource>().clip);
		Camera.main.SendMessage ("setShake", 0.5f);
		Camera.main.SendMessage ("setOther", 0.8f);
	}
}
