using UnityEngine;

/// <summary>
/// Short-lived effect whose children all take the root's tag, so hit checks that test tags treat
/// every child like the root.
/// </summary>
public class pillar : MonoBehaviour {
	
	public SpriteRenderer rend;
	public SpriteRenderer rend2;
	public ParticleSystem parts;

	float life;
	
	// Use this for initialization
	void Start ()
	{
		foreach (Transform child in GetComponentsInChildren<Transform>()) {
			child.tag = transform.tag;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		life += Time.deltaTime;
		
		// Lifetime is fixed at 2.5 seconds.
		if (life > 2.5f) {
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Called by SendMessage("color") from whatever spawns it.
	/// </summary>
	void color(Color c) {
		rend.color = c;
		rend2.color = c;
		
		parts.startColor = c;
	}

}
