/*
 * Plays UI sounds and asks the main camera for screen effects through SendMessage. This happens
 * only in scene index 1, or when the animator's "state" integer is 1.
 */
using UnityEngine;

public class buttonSound : MonoBehaviour {
	public AudioSource au;
	public AudioClip buttonClip;
	public AudioClip clickClip;
	public Animator anim;
	bool first=true;
	// Use this for initialization
	void Start () {
	
	}
	

	public void Sound () {
		// The first call after creation plays nothing; later calls play buttonClip.
		if(first){
			first=false;
		}else{
			if(Application.loadedLevel==1){
				au.PlayOneShot(buttonClip);
				Camera.main.SendMessage("setOther",0.4f);
				
			}else if(anim.GetInteger("state")==1){
				au.PlayOneShot(buttonClip);
				Camera.main.SendMessage("setOther",0.4f);
			}
		}

	}

	public void submitSound(){
		if(Application.loadedLevel==1){
			au.PlayOneShot(clickClip);
			Camera.main.SendMessage("setShake",0.3f);
			Camera.main.SendMessage("setOther",0.6f);
		}else if(anim.GetInteger("state")==1){
			au.PlayOneShot(clickClip);
			Camera.main.SendMessage("setShake",0.3f);
			Camera.main.SendMessage("setOther",0.6f);
		}
	}
	/// <summary>
	/// Same as submitSound but with no shake and a stronger effect request of 0.7.
	/// </summary>
	public void submitSoundSoft(){
		if(Application.loadedLevel==1){
			au.PlayOneShot(clickClip);
			Camera.main.SendMessage("setOther",0.7f);
		}else if(anim.GetInteger("state")==1){
			au.PlayOneShot(clickClip);
			Camera.main.SendMessage("setOther",0.7f);
		}
	}
}
