/*
 * Plays every game sound through one AudioManager singleton, and each Play method does nothing
 * while sound is off. The on/off flag is kept as the presence of a PlayerPrefs key and is read
 * back at Start. aSource on this GameObject plays the intro, hit, fail and get-something clips,
 * while a shared generic source plays the other short sounds at a volume set per call.
 * RefreshHitSounds picks a bell melody, and each PlayHit plays its next note, wrapping to the
 * start.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public static AudioManager instance;

	/// <summary>
	/// Set from whether the "isSoundOn" key exists; the int stored under the key is never read.
	/// </summary>
	bool isSoundOn;
	AudioSource aSource;
	public AudioClip intro;
	public AudioClip start;
    public AudioClip[] hitSoundsLibrary;
	/// <summary>
	/// The note sequence PlayHit steps through; RefreshHitSounds replaces it with a new array built
	/// from bells.
	/// </summary>
	public AudioClip[] hitSounds;
	public AudioClip[] xMas_jinglebell;
	public AudioClip[] xMas_ochristmas;
	public AudioClip[] xMas_silentnight;
	/// <summary>
	/// RefreshHitSounds indexes bells directly up to index 24, so the array needs at least 25 clips
	/// or a refresh throws IndexOutOfRangeException.
	/// </summary>
	public AudioClip[] bells;

	public AudioClip fail;
	public AudioClip uiSelect;
	public AudioSource cllcAudioSource;
	public AudioSource genericAudioSource;
	public AudioClip gemDing;
	public AudioSource ambiAudioSource;
	public AudioClip screenCapture;
	public AudioClip getSomething;
	/// <summary>
	/// Index in hitSounds of the next note PlayHit plays; Awake, RefreshHitSounds and ResetStep set
	/// it back to 0.
	/// </summary>
	int step;


	void Awake()
	{
		//Check if instance already exists
		if (instance == null)
			
			//if not, set instance to this
			instance = this;
		
		//If instance already exists and it's not this:
		else if (instance != this)
			
			//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of an AudioManager.
			Destroy(gameObject);
			
		aSource = GetComponent<AudioSource> ();
		step = 0;
	}

	// Use this for initialization
	void Start ()
	{
		// Sound is on only if the key is present, so on a first run with no saved key sound starts
		// off until OnSoundToggle(true) is called.
		isSoundOn = PlayerPrefs.HasKey ("isSoundOn");
	}

    /// <summary>
    /// Keeps the flag both in memory and as the presence of the PlayerPrefs key, and starts or
    /// stops the ambient source, which no other method here touches.
    /// </summary>
    public void OnSoundToggle(bool soundOn)
    {
        isSoundOn = soundOn;
        if (soundOn)
        {
            PlayerPrefs.SetInt("isSoundOn", 1);
            ambiAudioSource.Play();
        }
        else
        {
            PlayerPrefs.DeleteKey("isSoundOn");
            ambiAudioSource.Stop();
        }
    }

	public void PlayIntro () 
	{
		if (isSoundOn) {
			aSource.PlayOneShot (intro);
		}
	}

	public void PlayRuntime () 
	{
		if (isSoundOn) {
			genericAudioSource.volume = 1.0f;
			genericAudioSource.PlayOneShot (start);
		}
	}

	/// <summary>
	/// Chooses one of nine fixed bell melodies at random and restarts at its first note; while
	/// sound is off, hitSounds and step keep their old values.
	/// </summary>
	public void RefreshHitSounds (int skinIdx) //150702
	{
		if(isSoundOn){
			step = 0;
			// Random.Range with int arguments leaves out the upper bound, so r is 0 to 8 and each
			// case below can be chosen.
			int r = Random.Range(0,9);

            switch (r) {
			case 0:
				hitSounds = new AudioClip[] {bells [16], bells [14], bells [9], bells [14], bells [16], bells [16], bells [16], bells [14], bells  [14], bells [14], bells [16], bells [16], bells [16], bells [16], bells [14], bells [9], bells [14], bells [16], bells [16], bells [16], bells [16], bells [14], bells  [14], bells [16], bells [14], bells [9]};
				break; 
			case 1:
				hitSounds = new AudioClip[] {bells [14], bells [23], bells [2], bells [4], bells [9], bells [14], bells [23], bells [23], bells [16], bells [9], bells [14], bells [16], bells [18], bells [24], bells [23], bells [23], bells [9], bells [14], bells [9], bells [4], bells [2], bells [4], bells [9], bells [4], bells [2], bells [23], bells [17], bells [23], bells [2], bells [4], bells [23], bells [4], bells [2]};
				break;
			case 2:
                hitSounds = new AudioClip[] {bells[8], bells[8], bells[15], bells[23], bells[23], bells[24], bells[24], bells[16], bells[16], bells[8], bells[8], bells[15], bells[23], bells[23], bells[24], bells[24], bells[20], bells[20], bells[4], bells[4], bells[14], bells[2], bells[2], bells[3], bells[3], bells[20], bells[20], bells[4], bells[4], bells[14], bells[2], bells[2], bells[3], bells[3], bells[16], bells[16], bells[8], bells[8], bells[15], bells[23], bells[9], bells[10], bells[10], bells[24], bells[24], bells[8], bells[8], bells[15], bells[23], bells[9], bells[10], bells[10], bells[3], bells[3], bells[13], bells[13], bells[19], bells[2], bells[2], bells[17], bells[23], bells[15], bells[9], bells[15], bells[15], bells[13], bells[13], bells[2], bells[23], bells[23], bells[8], bells[8], bells[8]};
				break;
			case 3:
                hitSounds = new AudioClip[] {bells[2], bells[4], bells[9], bells[14], bells[16], bells[9], bells[16], bells[12], bells[4], bells[12], bells[14], bells[0], bells[14], bells[2], bells[4], bells[9], bells[14], bells[16], bells[9], bells[16], bells[3], bells[24], bells[16], bells[9], bells[16], bells[24]};
				break;
			case 4:
                hitSounds = new AudioClip[] {bells[16], bells[16], bells[16], bells[14], bells[9], bells[24], bells[24], bells[20], bells[16], bells[16], bells[16], bells[14], bells[9], bells[24], bells[24], bells[20], bells[16], bells[20], bells[24], bells[20], bells[16], bells[14], bells[9], bells[24], bells[20], bells[16], bells[20], bells[24], bells[3], bells[24], bells[9], bells[24], bells[20], bells[16], bells[20], bells[24], bells[3], bells[24], bells[9], bells[3], bells[24], bells[20], bells[16], bells[14], bells[9], bells[14], bells[9], bells[9]};
				break;
			case 5:
				hitSounds = new AudioClip[] {bells [16], bells [14], bells [9], bells [4], bells [2], bells [23], bells [2], bells [4], bells  [9], bells [9], bells [14], bells [4], bells [9], bells [16], bells [24], bells [23], bells [2], bells [19], bells [15], bells [23], bells [19], bells [9], bells [4], bells [23], bells [9], bells [16], bells [24], bells [24], bells [3], bells [24], bells [20], bells [16], bells [16], bells [16], bells [24], bells [16], bells [14], bells  [9], bells [0], bells [2], bells [0], bells [23], bells [9], bells [9], bells [19], bells [15], bells [13], bells [23], bells [9], bells [9], bells [16], bells [4], bells [9], bells [16], bells [24], bells [23], bells [2], bells [19], bells [15], bells [23], bells [19], bells [15], bells [13], bells [23], bells [8]};
				break;
			case 6:
				hitSounds = new AudioClip[] {bells [16], bells [16], bells [16], bells [16], bells [16], bells [16], bells [16], bells  [24], bells [9], bells [14], bells [16], bells [20], bells [20], bells [20], bells [20], bells [20], bells [16], bells [16], bells [16], bells [16], bells [16], bells  [14], bells [14], bells [16], bells [14], bells [24], bells [16], bells [16], bells [16], bells [16], bells [16], bells [16], bells [16], bells  [24], bells [9], bells [14], bells [16], bells [20], bells [20], bells [20], bells [20], bells [20], bells [16], bells [16], bells [16], bells [16], bells  [24], bells [24], bells [20], bells [14], bells [9]};
				break; 
			case 7:
				hitSounds = new AudioClip[] {bells [9], bells [20], bells [20], bells  [24], bells [20], bells [16], bells [14], bells [14], bells [14], bells [24], bells [24], bells  [3], bells [24], bells [20], bells [16], bells [9], bells [9], bells [3], bells  [3], bells [1], bells [3], bells [24], bells [20], bells [14], bells  [9], bells [9], bells [14], bells [24], bells [16], bells [20]};
				break;
			case 8:
                hitSounds = new AudioClip[] {bells[16], bells[16], bells[16], bells[24], bells[24], bells[3], bells[3], bells[20], bells[3], bells[9], bells[24], bells[24], bells[16], bells[14], bells[9], bells[16], bells[20], bells[24], bells[20], bells[14], bells[9], bells[16], bells[16], bells[16], bells[24], bells[24], bells[3], bells[3], bells[20], bells[3], bells[9], bells[24], bells[24], bells[18], bells[16], bells[5], bells[24], bells[3], bells[5], bells[9], bells[5], bells[16], bells[24], bells[24], bells[3], bells[14], bells[24], bells[3], bells[24], bells[9], bells[16], bells[3], bells[24], bells[24], bells[24], bells[3], bells[14], bells[24], bells[3], bells[24], bells[9], bells[16], bells[24], bells[9], bells[5], bells[3], bells[5], bells[5], bells[14], bells[3], bells[3], bells[3], bells[9], bells[9], bells[9], bells[16], bells[14], bells[24], bells[9], bells[5], bells[3], bells[24], bells[24], bells[3], bells[24], bells[24], bells[9], bells[14], bells[24], bells[16], bells[14], bells[9], bells[5], bells[9], bells[14], bells[9]};
                break;
			}
		}
	}

	/// <summary>
	/// Plays the note at step, then moves on with wrap-around: in a 26-note melody, step 25 plays
	/// the last note, ++step makes 26, and Mathf.Repeat(26, 26) gives 0. hitSounds must hold at
	/// least one clip.
	/// </summary>
	public void PlayHit () 
	{
        if (isSoundOn)
        {
            aSource.PlayOneShot(hitSounds[step]);
            step = (int)Mathf.Repeat(++step, hitSounds.Length);
        }
	}

	public void PlayFail () 
	{
		if (isSoundOn) {
			aSource.PlayOneShot (fail);
		}
	}

	public void PlayCollectible () 
	{
		if (isSoundOn) {
			// Plays the clip assigned to the collectible source itself, as a one-shot, so pickups
			// that come close together can overlap.
			cllcAudioSource.PlayOneShot(cllcAudioSource.clip);
		}
	}

	/// <summary>
	/// Restarts the current melody at its first note without choosing a new one.
	/// </summary>
	public void ResetStep ()
	{
		step = 0;
	}

	public void PlayGetGem () 
	{
		if (isSoundOn) {
			// genericAudioSource is shared by the runtime, gem, UI and screen-capture sounds, so
			// each one sets its volume just before it plays; the gem ding is the quiet one at 0.3.
			genericAudioSource.volume = 0.3f;
			genericAudioSource.PlayOneShot(gemDing);
		}
	}

	public void PlayUI () 
	{
		if (isSoundOn) {
			genericAudioSource.volume = 1.0f;
			genericAudioSource.PlayOneShot(uiSelect);
		}
	}

	public void PlayScreenCapture()
	{
		if (isSoundOn) {
			genericAudioSource.volume = 1.2f;
			genericAudioSource.PlayOneShot(screenCapture);
		}
	}

	public void PlayGetSomething()
	{
		if (isSoundOn) {
			aSource.PlayOneShot(getSomething);
		}
	}
}
