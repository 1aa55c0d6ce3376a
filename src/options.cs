/*
 * Holds settings in static fields, saves them to PlayerPrefs as ints, shows them on option buttons
 * and sliders, and applies them to quality, audio and camera effects. Start loads the saved
 * values, or writes defaults when the FirstTime key is not 6. Toggle handlers flip a value, save
 * every setting and refresh the labels. Bloom, fisheye, vignette, aberration, light and
 * anti-aliasing change only when Apply runs. Fullscreen, resolution and volume take effect
 * immediately.
 */
using UnityEngine;
using UnityEngine.UI;
public class options : MonoBehaviour {

	/// <summary>
	/// Because these are static, their values survive scene loads and are shared by every options
	/// instance.
	/// </summary>
	public static bool bloom, screenShake, aberr, timeSlow, fishEye, vignette, fullScreen, light, rumble;
	/// <summary>
	/// res indexes Screen.resolutions and is never saved, so it restarts at 0 each run.
	/// </summary>
	public static int AA, musicVolume, masterVolume, res;
	//Bools
	public Button bloomB;
	public Button screenShakeB;
	public Button aberrB;
	public Button timeSlowB;
	public Button fishEyeB;
	public Button vignetteB;

	public Button AAB;
	public Button resB;
	public Button fullScreenB;
	public Button lightB;
	public Button rumbleB;
	//Ints
	public Slider musicVolumeS;
	public Slider masterVolumeS;

	//Menus
	public GameObject menu1, optionsMenu;

	public SENaturalBloomAndDirtyLens myBloom;
	public UnityStandardAssets.ImageEffects.Fisheye myFish;
	/// <summary>
	/// myVig drives vignette intensity, while myAberr is switched on or off for aberration.
	/// </summary>
	public UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration myVig;
	public UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration myAberr;

	public GameObject lightGo;

	void Start(){

		//First time messing around with options
		if (PlayerPrefs.GetInt("FirstTime") != 6) {
			// GetInt returns 0 for a missing key, so a fresh install lands here. Any stored value
			// other than 6 resets everything to defaults.
			SetFirstTime();
			SetPlayerPrefs ();
			PlayerPrefs.SetInt ("FirstTime", 6);
		} else {
			
			GetPlayerPrefs ();
		}

		// Labels are set before Apply. Apply needs a musicManager in the scene.
		SetButtonsAndSliders ();

		Apply ();

	
	}

	void SetFirstTime(){
		bloom = true;
		screenShake = true;
		aberr = true;
		timeSlow = true;
		fishEye = true;
		vignette = true;
		fullScreen = true;
		light = true;
		rumble = true;
		// 8 is the top of the 0, 2, 4, 8 cycle in SetAA.
		AA = 8;

		// Volumes use a 0–10 scale, divided by 10 where they are applied.
		masterVolume = 10;
		musicVolume = 5;
	}

	/// <summary>
	/// screenShake, timeSlow, rumble and fullScreen are not applied here.
	/// </summary>
	void Apply(){
		QualitySettings.antiAliasing = AA;

		FindObjectOfType<musicManager> ().SetVolume (musicVolume);
		// A masterVolume of 10 gives a listener volume of 1.0.
		AudioListener.volume = masterVolume / 10f;


		if (bloom) {
			myBloom.bloomIntensity = .15f;
		} else {
			myBloom.bloomIntensity = 0f;
		}

		if (fishEye) {
			myFish.strengthX = .03f;
			myFish.strengthY = .03f;
		} else {
			myFish.strengthX = 0;
			myFish.strengthY = 0;
		}
	
		if (vignette) {
			myVig.intensity = 1f;
		} else {
			myVig.intensity = 0;
		}

		if (aberr) {
			myAberr.enabled = true;
		} else {
			myAberr.enabled = false;
		}

		if (light) {
			lightGo.SetActive(true);
		} else {
			lightGo.SetActive(false);
		}
	}
	/// <summary>
	/// Convert.ToBoolean maps 0 to false and any other int to true.
	/// </summary>
	void GetPlayerPrefs(){
		//Bools
		bloom = System.Convert.ToBoolean(PlayerPrefs.GetInt("bloom"));
		screenShake = System.Convert.ToBoolean(PlayerPrefs.GetInt("screenShake"));
		aberr = System.Convert.ToBoolean(PlayerPrefs.GetInt("aberr"));
		timeSlow = System.Convert.ToBoolean(PlayerPrefs.GetInt("timeSlow"));
		fishEye = System.Convert.ToBoolean(PlayerPrefs.GetInt("fishEye"));
		vignette = System.Convert.ToBoolean(PlayerPrefs.GetInt("vignette"));
		fullScreen = System.Convert.ToBoolean(PlayerPrefs.GetInt("fullScreen"));
		light = System.Convert.ToBoolean(PlayerPrefs.GetInt("light"));
		rumble = System.Convert.ToBoolean(PlayerPrefs.GetInt("rumble"));
		
		
		
		//Ints
		AA = PlayerPrefs.GetInt("AA");
		musicVolume = PlayerPrefs.GetInt("musicVolume");
		masterVolume = PlayerPrefs.GetInt("masterVolume");
	}

	/// <summary>
	/// Writes the full set each time, storing bools as 1 or 0.
	/// </summary>
	void SetPlayerPrefs(){
		//Bools
		PlayerPrefs.SetInt ("bloom", System.Convert.ToInt32(bloom));
		PlayerPrefs.SetInt("screenShake", System.Convert.ToInt32(screenShake));
		PlayerPrefs.SetInt("aberr", System.Convert.ToInt32(aberr));
		PlayerPrefs.SetInt("timeSlow", System.Convert.ToInt32(timeSlow));
		PlayerPrefs.SetInt("fishEye", System.Convert.ToInt32(fishEye));
		PlayerPrefs.SetInt("vignette", System.Convert.ToInt32(vignette));
		PlayerPrefs.SetInt("fullScreen", System.Convert.ToInt32(fullScreen));
		PlayerPrefs.SetInt("light", System.Convert.ToInt32(light));
		PlayerPrefs.SetInt("rumble", System.Convert.ToInt32(rumble));

		//Ints
		PlayerPrefs.SetInt("AA", AA);
		PlayerPrefs.SetInt("musicVolume", musicVolume);
		PlayerPrefs.SetInt("masterVolume", masterVolume);
		
	}

	/// <summary>
	/// Each toggle's child named value shows ON or OFF. The resolution label is set only by
	/// SetResolution.
	/// </summary>
	void SetButtonsAndSliders(){

		if (bloom)
			bloomB.transform.FindChild ("value").GetComponent<Text> ().text = "ON";
		else
			bloomB.transform.FindChild ("value").GetComponent<Text> ().text = "OFF";

		if (screenShake)
			screenShakeB.transform.FindChild ("value").GetComponent<Text> ().text = "ON";
		else
			screenShakeB.transform.FindChild ("value").GetComponent<Text> ().text = "OFF";

		if (aberr)
			aberrB.transform.FindChild ("value").GetComponent<Text> ().text = "ON";
		else
			aberrB.transform.FindChild ("value").GetComponent<Text> ().text = "OFF";

		if (timeSlow)
			timeSlowB.transform.FindChild ("value").GetComponent<Text> ().text = "ON";
		else
			timeSlowB.transform.FindChild ("value").GetComponent<Text> ().text = "OFF";

		if (fishEye)
			fishEyeB.transform.FindChild ("value").GetComponent<Text> ().text = "ON";
		else
			fishEyeB.transform.FindChild ("value").GetComponent<Text> ().text = "OFF";

		if (vignette)
			vignetteB.transform.FindChild ("value").GetComponent<Text> ().text = "ON";
		else
			vignetteB.transform.FindChild ("value").GetComponent<Text> ().text = "OFF";


		if (fullScreen)
			fullScreenB.transform.FindChild ("value").GetComponent<Text> ().text = "ON";
		else
			fullScreenB.transform.FindChild ("value").GetComponent<Text> ().text = "OFF";

		if (light)
			lightB.transform.FindChild ("value").GetComponent<Text> ().text = "ON";
		else
			lightB.transform.FindChild ("value").GetComponent<Text> ().text = "OFF";

		if (rumble)
			rumbleB.transform.FindChild ("value").GetComponent<Text> ().text = "ON";
		else
			rumbleB.transform.FindChild ("value").GetComponent<Text> ().text = "OFF";


		AAB.transform.FindChild ("value").GetComponent<Text> ().text = AA + "";

		Debug.Log (musicVolume);
		// The finally clause sets masterVolumeS even if assigning musicVolumeS throws. The
		// exception still propagates.
		try {
			musicVolumeS.value = musicVolume;
		} finally {
			masterVolumeS.value = masterVolume;
		}
	}
	
	
	
	/// <summary>
	/// This toggle pattern repeats below: flip the value, save all settings, refresh the labels.
	/// </summary>
	public void SetBloom(){
		bloom = !bloom;

		SetPlayerPrefs();

		SetButtonsAndSliders ();
	}

	public void SetScreenShake(){
		screenShake = !screenShake;

		SetPlayerPrefs();

		SetButtonsAndSliders ();
	}

	public void SetAberration(){
		aberr = !aberr;

		SetPlayerPrefs();

		SetButtonsAndSliders ();
	}

	public void SetTimeSlow(){
		timeSlow = !timeSlow;

		SetPlayerPrefs();

		SetButtonsAndSliders ();
	}

	public void SetFishEye(){
		fishEye = !fishEye;

		SetPlayerPrefs();

		SetButtonsAndSliders();
	}

	public void SetVignette(){
		vignette = !vignette;

		SetPlayerPrefs();

		SetButtonsAndSliders ();
	}
	public void SetLight(){
		light = !light;

		SetPlayerPrefs();

		SetButtonsAndSliders ();
	}
	public void SetRumble(){
		rumble = !rumble;

		SetPlayerPrefs();

		SetButtonsAndSliders ();
	}

	public void setFullScreen(){
		fullScreen = !fullScreen;
		
		// Unlike the other toggles, this one reaches the screen at once.
		Screen.fullScreen = fullScreen;
		
		SetPlayerPrefs();
		
		SetButtonsAndSliders();
	}

	public void SetAA(){
		// Cycles 0, 2, 4, 8, then back to 0. A saved value outside these four leaves AA unchanged.
		if (AA == 0) {
			AA = 2;
		}else if (AA == 2) {
			AA = 4;
		} else if (AA == 4) {
			AA = 8;
		}
		else if (AA == 8) {
			AA = 0;
		}

		SetPlayerPrefs();

		SetButtonsAndSliders();
	}

	/// <summary>
	/// Because res starts at 0, the first press selects index 1, or index 0 when only one
	/// resolution exists.
	/// </summary>
	public void SetResolution(){
		// Steps through the screen's resolutions, back to the first after the last.
		res = (res + 1) % Screen.resolutions.Length;

		Resolution r = Screen.resolutions [res];
		Screen.SetResolution (r.width, r.height, fullScreen);

		resB.transform.FindChild ("value").GetComponent<Text> ().text = r.width + " x " + r.height;
	}

	public void SetMusic(){
		// Casting truncates the slider value to an int on the 0–10 scale.
		musicVolume = (int)musicVolumeS.value;
		GameObject.FindObjectOfType<musicManager> ().SetVolume (musicVolume);
		SetPlayerPrefs();
	}

	public void SetMaster(){

		masterVolume = (int)masterVolumeS.value;

		AudioListener.volume = masterVolume / 10f;

		SetPlayerPrefs ();
	}

	/// <summary>
	/// Leaving the options menu (false) calls Apply; entering it does not.
	/// </summary>
	public void changeMenu(bool options){
		if (options) {
			optionsMenu.SetActive(true);
			menu1.SetActive(false);
		} else {
			optionsMenu.SetActive(false);
			menu1.SetActive(true);

			Apply();
		}
	}
}
