/*
 * Gives an orbiting cube a light and emission that are the inverse of the main cube's glow colour,
 * pulsing at a speed and phase picked at random for each cube.
 */
using UnityEngine;

public class SENBDLGlowingOrbitingCube : MonoBehaviour {
	Vector3 Vec3(float x)
	{
		return new Vector3(x, x, x);
	}

	float pulseSpeed;
	float phase;

	// Use this for initialization
	void Start () {
		transform.localScale = Vec3(1.5f);
		pulseSpeed = Random.Range(4f, 8f);
		phase = Random.Range(0, Mathf.PI * 2);
	}
	
	// Update is called once per frame
	void Update () {
		Color c = SENBDLGlobal.mainCube.glowColor;
		c.r = 1 - c.r;
		c.g = 1 - c.g;
		c.b = 1 - c.b;
		c = Color.Lerp(c, Color.white, 0.1f);
		// Brightness factor runs from 0.0004 to 1: sin*0.49+0.51 spans 0.02 to 1, then it is
		// squared.
		c *= Mathf.Pow(Mathf.Sin(Time.time * pulseSpeed + phase) * 0.49f + 0.51f, 2);
		GetComponent<Renderer>().material.SetColor("_EmissionColor", c);
		GetComponent<Light>().color = c;
	}
}
