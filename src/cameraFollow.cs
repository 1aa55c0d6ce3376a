/*
 * Snaps the camera each frame to the object tagged "Player", keeping its own z; Lerp clamps t = 2
 * to 1. It searches again while none exists.
 */
using UnityEngine;

public class cameraFollow : MonoBehaviour {
    Transform player;
	
	
	void Start () {
            
    }
	
	
	void Update () {

        if(player != null)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(player.position.x, player.position.y, transform.position.z), 2);
            
        }else
        {
            player = GameObject.FindGameObjectWithTag("Player")?.transform;
        }
		
	}
}
