/*
 * A networked RPC that colors the child rigidbodies from a hex string and scatters them. Each
 * child gets a random size of 0.2 to 0.4, a random push, an outward push from the parent, and a
 * push along dir.
 */
using UnityEngine;

public class corpseParent : MonoBehaviour {

	[PunRPC]
	void corpseSplat(Vector2 dir,string c){
		int hex=System.Convert.ToInt32(c, 16); // "E2" is "226"
		// The integer is read as 0xRRGGBB, so "FF8000" gives r 255, g 128, b 0.
		byte r = (byte)((hex & 0xFF0000) >> 16);
		byte g = (byte)((hex & 0xFF00) >> 8);
		byte b = (byte)(hex & 0xFF);
		float rr=r/255f;
		float gg=g/255f;
		float bb=b/255f;
		
		foreach(Rigidbody2D r2 in gameObject.GetComponentsInChildren<Rigidbody2D>()){
			float size=Random.Range(0.2f,0.4f);
			r2.transform.localScale=new Vector3(size,size,1);
			r2.GetComponent<corpse>().color(new Color(rr,gg,bb,1));
			int randForce=200;
			// These are the integer overloads, so the results fall from -200 to 199, and from 0 to
			// 599 for dir.
			r2.AddForce(new Vector2(Random.Range(-randForce,randForce),Random.Range(-randForce,randForce)));
			r2.AddForce((Vector3.Normalize(r2.transform.position-transform.position))*300);
			r2.AddForce(dir*Random.Range(0,600));
		}
	}
}
