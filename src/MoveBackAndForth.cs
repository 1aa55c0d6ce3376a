using UnityEngine;

/// <summary>
/// Moving platform: slides its object back and forth along offset, around where it starts.
/// </summary>
public class MoveBackAndForth : MonoBehaviour {
	public Vector3 offset = new Vector3 (4, 0, 0);
	public float speed = 1;
	Vector3 start;
	float life;

	void Start () {
		start = transform.position;
	}

	void Update () {
		life += Time.deltaTime;
		transform.position = start + offset * Mathf.Sin (life * speed);
	}
}
