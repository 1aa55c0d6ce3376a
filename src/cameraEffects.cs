/*
 * Drives camera feedback each frame: hit-stop freezes of Time.timeScale, screen shake with
 * controller vibration, and a chromatic aberration and bloom pulse. Other objects trigger these
 * through the private setShake, setFreeze and setOther, which SendMessage can reach. setShake
 * raises both shake and otherEffects, and Update lowers them by `decrease` per second. The time
 * scale is held at 0 while paused. Otherwise, once a short random delay has passed, it stays
 * frozen for freezeTime and then ramps back to gameManager.realTimeScale.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;

public class cameraEffects : MonoBehaviour {

    private float shake;
	/// <summary>
	/// Unscaled seconds of freeze left; it keeps falling below zero afterwards, which setFreeze's
	/// comparison relies on.
	/// </summary>
	private float freezeTime;
    private float freezeDelay;
    private float otherEffects;
    VignetteAndChromaticAberration myAbber;
    SENaturalBloomAndDirtyLens myBloom;
    private float lastFreeAmount;
    public gameManager gam;
    /// <summary>
    /// While true, the time scale stays 0 and neither freezeDelay nor freezeTime counts down.
    /// </summary>
    public static bool paused;
    private float strength = 0.5f;
    private float decrease = 2;
    private float myTimeScale = 1f;

    void Start () {
       
        myAbber = GetComponent<VignetteAndChromaticAberration>();
        myBloom = GetComponent<SENaturalBloomAndDirtyLens>();
    }
	
	void Update () {
        if(gam.gameObject.activeSelf)
        {
            // The scale that freezes recover to; it is 1 whenever the game manager object is
            // inactive.
            myTimeScale = gameManager.realTimeScale;
        }
        else
        {
            myTimeScale = 1f;
        }

        if (paused)
        {
            Time.timeScale = 0;
        }
        else  if (freezeDelay < 0)
        {
			//do freeze

			freezeTime -= Time.unscaledDeltaTime;
			if(freezeTime > 0)
			{
                if(options.timeSlow)
                {
                    Time.timeScale = 0;
                }
			}
            else if (Time.timeScale < 1*myTimeScale && options.timeSlow)
			{
				// Example: after setFreeze(3) at scale 1 the rate is 10/3 per second, so recovery
				// from 0 takes 0.3 s.
				Time.timeScale +=  Time.unscaledDeltaTime * myTimeScale * 10 / lastFreeAmount;
			}
            else
            {
                Time.timeScale = 1 * myTimeScale;
            }

        }
        else
        {
            freezeDelay -= Time.deltaTime;
        }
		if(shake > 0)
		{
			//keep shaking
           
            //vibrate
            foreach (gameManager.PlayerInstance i in gam.playerControllers)
            {
                try {
                    if (i != null)
                    {
                        // Runs every frame while shaking, so a fresh vibration coroutine starts
                        // per player each frame; exceptions are caught so the other players still
                        // get one.
                        StartCoroutine(gam.GetComponent<gameManager>().VibrateInSeconds(i.getDevice(), .2f, shake));
                    }

                } catch
                {
                   
                   
                }
            }
            //camera
            if (options.screenShake)
            {
                // The deltaTime*60 factor keeps the offset near shake*strength at 60 fps.
                Camera.main.transform.localPosition = Random.insideUnitSphere * shake * strength * Time.deltaTime * 60;
            }
            

			//decrease
			shake -= Time.deltaTime * decrease;
		}
		else
		{
			// The offset only exists while shaking; otherwise the camera sits at its local origin.
			Camera.main.transform.localPosition = Vector3.zero;
			shake = 0;
		}
        if(otherEffects > 0)
        {
			//other effects
			otherEffects -= Time.deltaTime * decrease;
            if (options.aberr)
            {
                // With 0.4 and strength 0.5, aberration starts at 2 and decays to 0 in 0.2 s.
                myAbber.chromaticAberration = otherEffects * 10 * strength;
			}
            if(options.bloom)
            {
                myBloom.bloomIntensity = otherEffects / 5 *strength +.15f;
            }
		}
        else
        {
            myAbber.chromaticAberration = 0;
            if (options.bloom)
            {
                myBloom.bloomIntensity = .15f;
            }
        }
	}
	private void setDecrease()
	{

	}
	private void setOther(float f)
	{
		if(f > otherEffects)
		{
			otherEffects = f;
		}
	}
	private void setShake(float f)
	{
        if (gam.playing)
        {
            // Example: 2 players and 2 bots give 0.25, weakening every effect.
            strength =  1/(gam.players + gam.botSlider.value);
        }
        if (f > shake)
		{
			shake = f;
            otherEffects = f;
        }
	}
	private void setFreeze(float f)
	{
        
		// Example: f = 3 gives 0.2 s, kept only if longer than what remains.
		if(f/15 > freezeTime)
		{
			freezeTime = f/15;
		}
		lastFreeAmount = f;
        
		// The freeze waits up to 0.03 s of scaled time before it starts.
		freezeDelay = Random.Range(0.0f,.03f);
    }
}
