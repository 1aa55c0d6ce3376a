/*
 * Draws a beam that starts at this object and bounces off surfaces on the mask layers, using four
 * line segments, then damages players it crosses. Start lays out the segments by calling CastRay
 * four times in order; myPos and myDir carry each bounce point and reflected direction into the
 * next call. Update widens the lines for 0.8s, then narrows them. After 0.8s it spawns four
 * "bounceO" effects at the bounce points, and raycasts each segment against maskPlayer until the
 * width reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class bounce : MonoBehaviour {
	public LayerMask mask;
	public LayerMask maskPlayer;
	public LineRenderer[] lines;
	private Vector3 myPos;
	private Vector3 myDir;
	private Transform cantHit;
	private float life;
	private float w;
	/// <summary>
	/// Also scales the knockback and the camera shake, for example a shake of 51/40 ≈ 1.28.
	/// </summary>
	private float damage=51f;
	private float timeCounter;
	private int rends;
	private int rends2;
	private bool done;
	private List<Transform> targets=new List<Transform>();

	// Use this for initialization
	void Start () {
		myPos=transform.position;
		myDir=transform.forward;
		CastRay(myPos,myDir,0);
		CastRay(myPos,myDir,1);
		CastRay(myPos,myDir,2);
		CastRay(myPos,myDir,3);

	}
	
	// Update is called once per frame
	void Update () {
		life+=Time.deltaTime;
		// Width grows 0.4/s for 0.8s to about w=0.32 (drawn 0.032). It then shrinks 1/s, so it is
		// gone about 0.32s later. w changes once a frame, and every line takes the same width.
		if(life<0.8f)
			w+=Time.deltaTime*0.4f;
		else if(w>0)
			w-=Time.deltaTime*1;
		foreach(LineRenderer l in lines){
			Renderer r=l.GetComponent<Renderer>();
			Color c=r.material.GetColor("_Color");
			// Alpha is set back to 0.3 every frame and raised to 1 only while the lines shrink.
			r.material.SetColor("_Color",new Color(c.r,c.g,c.b,0.3f));
			if(life<0.8f){
				l.SetWidth(w/10,w/10);
			}else{
				if(w>0){
					r.material.SetColor("_Color",new Color(c.r,c.g,c.b,1));
					l.SetWidth(w/10,w/10);
				}else{
					w=0;
					l.SetWidth(0,0);
				}
			}
		}
		if(life>0.8f){
			if(rends<4){
				timeCounter+=Time.deltaTime;
				// One effect per 0.03s, indexed by rends 0 to 3, so all four appear about 0.12s
				// after the 0.8s mark.
				if(timeCounter>0.03f){
					timeCounter=0;
					GameObject g=(GameObject)Instantiate(Resources.Load("bounceO"),lines[rends].transform.position,transform.root.rotation);
					g.SendMessage("color",transform.root.GetComponent<setColor>().savedColor);
					g.layer=transform.root.gameObject.layer;
					rends+=1;
				}
			}

			// Segment 0 runs from this object to the first bounce point; segment k runs from
			// bounce k-1 along its forward direction for the straight distance to bounce k.
			for(rends2=0;rends2<4;rends2++){
				if(w<=0)
					break;
				RaycastHit2D hit=new RaycastHit2D();
				float dis=0.0f;
				if(rends2==0){
					dis=Vector3.Distance(transform.position,lines[0].transform.position);
					hit=Physics2D.Raycast(transform.position,transform.forward,dis,maskPlayer);
				}else{
					dis=Vector3.Distance(lines[rends2-1].transform.position,lines[rends2].transform.position);
					hit=Physics2D.Raycast(lines[rends2-1].transform.position,lines[rends2-1].transform.forward,dis,maskPlayer);
				}
				if(hit.transform!=null&&hit.transform.tag=="player"){
					if(hit.transform.root.gameObject.layer!=gameObject.layer){
						if(hit.transform.root.gameObject.GetComponent <Player>().team!=GetComponent<setColor>().team){
							// targets keeps a player from taking damage more than once, even
							// though the segments are recast every frame.
							if(!targets.Contains(hit.transform)){
								targets.Add(hit.transform);
								hit.transform.gameObject.GetComponent<Player>().TakeDamage(damage,GetComponent<setColor>().team,lines[rends2].transform.forward);
								// The push uses the beam's starting forward direction rather than
								// the segment's, with a size of 10*51 = 510.
								hit.transform.GetComponent <Rigidbody2D>().AddForce((transform.forward*10)*damage);

								Camera.main.SendMessage("setShake",damage/40);
								GameObject g=(GameObject)Instantiate(Resources.Load("bounceO2"),hit.transform.position,transform.root.rotation);
								g.SendMessage("color",transform.root.GetComponent<setColor>().savedColor);
								g.layer=transform.root.gameObject.layer;

							}

						}
					}
				}
			}

		}
	}



	void CastRay(Vector3 pos,Vector3 dir, int i){
		lines[i].SetPosition(0,pos);
		RaycastHit2D hit=Physics2D.Raycast(pos,dir,100,mask);
		// A missing hit, or the collider just bounced from, leaves the line's end, its transform,
		// myPos and myDir unchanged, so any later segment starts from the same place.
		if(hit.transform!=null&&cantHit!=hit.transform){
			cantHit=hit.transform;
			myDir=Vector2.Reflect(dir, hit.normal);
			// The 0.01 step along the new direction keeps the next ray from starting inside the
			// surface it just hit.
			myPos=(Vector3)hit.point+new Vector3(myDir.x,myDir.y)*0.01f;

			lines[i].SetPosition(1,hit.point);
			lines[i].transform.position=myPos;
			lines[i].transform.rotation=Quaternion.LookRotation(myDir);

		}



	}
}
