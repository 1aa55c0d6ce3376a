using UnityEngine;

/// <summary>
/// The fighter. It aims and jumps with its slot's axes and fires its two chosen weapons, each on its own
/// cooldown. Weapons spawn with its layer, colour and team.
/// </summary>
public class Player : MonoBehaviour {
	public int team;
	public Color color = Color.white;
	public bool canLookJump;
	public bool canFire;
	public string fire1, fire2;
	public float CD1, CD2;
	public float pushback1, pushback2;
	public bool follow1, follow2;
	public float health = 100;
	public float jumpForce = 400;
	// A full freeze holds the input for this many seconds.
	public float freezeTime = 2;

	int slot;
	float counter1, counter2;
	float frozen;
	bool dead;
	Vector3 aim = Vector3.right;
	Rigidbody2D rig;

	void Start () {
		rig = GetComponent<Rigidbody2D> ();
		// Both weapons are ready at spawn.
		counter1 = CD1;
		counter2 = CD2;
	}

	void Update () {
		counter1 += Time.deltaTime;
		counter2 += Time.deltaTime;
		if (frozen > 0) {
			frozen -= Time.deltaTime;
			rig.velocity = Vector2.zero;
			return;
		}
		if (!canLookJump && !canFire) {
			return;
		}
		Vector3 stick = new Vector3 (Input.GetAxis ("h" + slot), Input.GetAxis ("v" + slot), 0);
		if (stick.magnitude > 0.25f) {
			aim = Vector3.Normalize (stick);
		}
		if (Input.GetButtonDown ("j" + slot)) {
			rig.AddForce (Vector2.up * jumpForce);
		}
		if (!canFire) {
			return;
		}
		if (Input.GetButton ("a" + slot) && counter1 >= CD1) {
			counter1 = 0;
			Fire (fire1, pushback1, follow1);
		}
		if (Input.GetButton ("b" + slot) && counter2 >= CD2) {
			counter2 = 0;
			Fire (fire2, pushback2, follow2);
		}
	}

	void Fire (string weapon, float pushback, bool follow) {
		GameObject go = (GameObject)Instantiate (Resources.Load (weapon), transform.position, Quaternion.LookRotation (aim));
		foreach (Transform t in go.GetComponentsInChildren<Transform> (true)) {
			t.gameObject.layer = gameObject.layer;
		}
		go.SendMessage ("color", color);
		go.GetComponent<setColor> ().team = team;
		foreach (projectile proj in go.GetComponentsInChildren<projectile> (true)) {
			proj.team = team;
		}
		rig.AddForce (-aim * pushback);
		if (follow) {
			go.SendMessage ("GetPlayer", transform);
		}
	}

	/// <summary>
	/// The slot number is also the team, and layer 20 + slot marks the fighter and its children.
	/// </summary>
	void setControls (int n) {
		slot = n;
		team = n;
		foreach (Transform t in GetComponentsInChildren<Transform> (true)) {
			t.gameObject.layer = 20 + n;
		}
	}

	void setColor (Color c) {
		color = c;
		foreach (SpriteRenderer rend in GetComponentsInChildren<SpriteRenderer> ()) {
			rend.color = c;
		}
	}

	/// <summary>
	/// At 0 health the fighter dies once: its corpse splats in its colour, the attacker's team scores and the
	/// slot waits to respawn.
	/// </summary>
	public void TakeDamage (float damage, int attackerTeam, Vector3 direction) {
		if (dead) {
			return;
		}
		health -= damage;
		if (health > 0) {
			return;
		}
		dead = true;
		GameObject body = (GameObject)Instantiate (Resources.Load ("corpse"), transform.position, Quaternion.identity);
		string hex = ((int)(color.r * 255)).ToString ("X2") + ((int)(color.g * 255)).ToString ("X2") + ((int)(color.b * 255)).ToString ("X2");
		body.GetComponent<PhotonView> ().RPC ("corpseSplat", PhotonTargets.All, (Vector2)direction, hex);
		GameObject gam = GameObject.Find ("GameManager");
		gam.GetComponent<gameManager> ().addScore (attackerTeam);
		gam.SendMessage ("PlayerWaitingToSpawn", slot);
		Destroy (gameObject);
	}

	void Freeze (float amount) {
		frozen = Mathf.Max (frozen, amount * freezeTime);
	}

	void Freeze () {
		Freeze (1);
	}
}
