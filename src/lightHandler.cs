/*
 * Gives a 2D light its own material, then each frame paints it color c with an alpha that fades
 * from 0.2 to zero.
 */
using UnityEngine;

public class lightHandler : MonoBehaviour {

	public GameObject light2D;
	MeshFilter m;
	public Color c;
	public float alpha = .2f;
	Material newMat;
	void Start () {
		if (light2D) {
			m = light2D.GetComponent<MeshFilter> ();
			
			// Renderer.material returns a per-object instance, so other lights sharing the asset
			// are untouched.
			newMat = m.GetComponent<Renderer> ().material;
			newMat.SetColor ("_Color", Color.clear);
			light2D.GetComponent<DynamicLight> ().lightMaterial = newMat;
			
			
			SetC (c);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Without light2D, no material is created and Update does nothing.
		if (newMat == null) {
			return;
		}

		newMat.SetColor ("_Color", new Color (c.r, c.g, c.b, alpha));
		
		if (alpha > 0){
			// Fades by 0.25 per second, so 0.2 reaches 0 in 0.8 s. SetC changes the color but not
			// the fade.
			alpha -= Time.deltaTime/4f;
		}
		else {
			alpha = 0;
		}
	}

	void SetC(Color color){
		c = color;
	}
}
