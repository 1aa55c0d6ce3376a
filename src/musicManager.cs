/*
 * Keeps one music player alive and plays menu, editor or random tracks on its AudioSource. It also
 * stores a total health value and subtracts damage from it, only logging both.
 */
using UnityEngine;

public class musicManager : MonoBehaviour {

	public AudioClip[] musicTracks;
	public AudioClip menuMusic;
	public AudioClip LevelEditor;
	AudioSource m_Audio;
	
	int m_totalHealth;
	float m_currentTotalHealth;
	
	void Awake(){
		// The count includes this instance, so more than one means a duplicate. Destroy is
		// deferred to the end of the frame, so the lines below still run.
		if (FindObjectsOfType(GetType()).Length > 1)
		{
			Debug.Log("Clearing MusicManagers!");
			Destroy(gameObject);
		}
		
		m_Audio = GetComponent<AudioSource>();
		m_Audio.volume = .4f;

	}

	void Start () {
	}

	public void SetVolume(int volume){
		// Maps the options scale 0–10 to 0.0–1.0; for example, 5 gives 0.5.
		m_Audio.volume = volume/10f;
	}

	void fadeIn(AudioClip clip){
	}

	void fadeOut(AudioClip clip){
	}

	void fadeTo (AudioClip from, AudioClip to){
		
	}
    void Update()
    {

	}

	public void playRandom(){
		Debug.Log("Playing Random!");
		
		m_Audio.Stop ();
		
		// With int arguments Random.Range excludes the upper bound, so every index is valid. An
		// empty array throws.
		m_Audio.clip = musicTracks [Random.Range (0, musicTracks.Length)];
		m_Audio.Play ();
	}

	public void playWhat(){
		// PlayOneShot layers the clip over the current one without replacing it.
		m_Audio.PlayOneShot (musicTracks [Random.Range (0, musicTracks.Length)]);
	}

	public void playThat(){
		m_Audio.PlayOneShot (musicTracks [Random.Range (0, musicTracks.Length)]);
	}

	public void playMenu(){
		// Skips a restart when the menu clip is already playing.
		if (m_Audio.clip != menuMusic) {		
			m_Audio.clip = menuMusic;
			m_Audio.Play ();
		}
	}

	public void playLevelEditor(){
		m_Audio.clip = LevelEditor;
		m_Audio.Play ();
	}

	public void setTotalHealth(int health){
		
		m_totalHealth = health;
		m_currentTotalHealth = m_totalHealth;
		
		Debug.Log("HEalth Set to: " + m_totalHealth);
	}

	public void updateCurrentTotalHealth(float damage){
		
		
		m_currentTotalHealth = m_currentTotalHealth - damage;
		
		Debug.Log ("m_currentTotalHealth Damage: " + damage);
	}
}
