/*
 * Takes effect requests sent through SendMessage and keeps the largest pending value. Update
 * lowers both values by 2 per second and uses them to drive camera jitter, chromatic aberration
 * and bloom, each gated by an options flag. For example, setShake(0.3) decays to zero in 0.15s.
 */
using UnityEngine;

public class cameraEffectsEditor : MonoBehaviour {
	float shake;
	float strength=0.5f;
	float decrease=2;
	float freezeTime;
	float freezeDelay;
	float otherEffects;
	UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration myAbber;
	SENaturalBloomAndDirtyLens myBloom;
	float lastFreeAmount;
	// Use this for initialization
	void Start () {
		myAbber=GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
		myBloom=GetComponent<SENaturalBloomAndDirtyLens>();
	}
	
	// Update is called once per frame
	void Update () {
		if(shake>0){
			if(options.screenShake)
				Camera.main.transform.localPosition=Random.insideUnitSphere*shake*strength*Time.deltaTime*60;
			shake-=Time.deltaTime*decrease;
		}else{
			Camera.main.transform.localPosition=Vector3.zero;
			shake=0;
		}
		if(otherEffects>0){
			otherEffects-=Time.deltaTime*decrease;
			if(options.aberr)
				myAbber.chromaticAberration=(otherEffects*10)*strength;
			if(options.bloom)
				myBloom.bloomIntensity=(otherEffects/5)*strength+0.15f;
		}else{
			// Aberration is reset whether or not options.aberr is on.
			myAbber.chromaticAberration=0;
			if(options.bloom)
				myBloom.bloomIntensity=0.15f;
				
		}
	}

	void setOther(float f){
		if(f>otherEffects){
			otherEffects=f;
		}
	}

	void setShake(float f){
		if(f>shake){
			shake=f;
			setOther(f);
		}
	}

	/// <summary>
	/// The value of f only decides whether to act; both values become 2.
	/// </summary>
	void setALot(float f){
		if(f>shake){
			shake=2;
			otherEffects=2;
		}
	}
}
