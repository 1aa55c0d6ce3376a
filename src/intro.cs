/*
 * Plays the intro only on the first Start in a run; because first is static, later starts skip
 * straight to the game manager. Shows landf at 0.5 s and swaps to square at 1.5 s. It ends at 2.5
 * s, or on a key press after 0.1 s. Each step calls Shake.
 */
using UnityEngine;

public class intro : MonoBehaviour {
	float life;
	public AudioSource au;
	public GameObject landf;
	public GameObject square;
	public GameObject gameMan;

	public static bool first = true;
	void Start(){
		if (!first) {
			gameObject.SetActive(false);
			gameMan.SetActive(true);
			Shake();
		}
		first = false;
	}
	void Update () {
		life += Time.deltaTime;

		if (life > .5f && !landf.activeSelf && !square.activeSelf) {
			landf.SetActive(true);
			Shake();
		}
		// The end check comes before the square swap, so an early key press skips the remaining
		// steps.
		if (life > 2.5f || (Input.anyKeyDown && life > .1f)) {
			gameObject.SetActive(false);

			gameMan.SetActive(true);

			Shake();
		} else if (life > 1.5f && !square.activeSelf) {
			landf.SetActive(false);
			square.SetActive(true);
			Shake();
		}
	}

	void Shake(){
		Camera.main.SendMessage ("setShake", 0.3f);
		Camera.main.SendMessage ("setOther", 0.6f);
		au.Play ();
	}
}
