/*
 * Singleton audio player for sound effects and two-part background music. Each play call adds a
 * new AudioSource, records it in allSounds and starts a coroutine. That coroutine removes the
 * source once it stops, then raises endOfSoundClipDelegate. The effect and music mute flags are
 * checked only when a clip starts, so muting effects leaves running sounds alone. Music is an
 * intro clip followed by a looping clip, chained by PlayBackgroundMusic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundController : MonoBehaviour {
	
	public delegate void EndOfMusicClipDelegate(string clipName);
	public delegate void EndOfSoundClipDelegate(string iClipName, int iIntanceID);
	
	public AudioClip		introMusic;
	public AudioClip		loopMusic;
	
	protected AudioSource	emptyAS;
	
	private List<AudioSource> allSounds = new List<AudioSource>();
	
	/// <summary>
	/// Music starts muted, so nothing plays until EnableMusic or EnableAllSound is called.
	/// </summary>
	private bool isMusicMuted = true;
	// Singleton
	public static SoundController instance { get; private set; }
	
	// Events
	public static EndOfMusicClipDelegate endOfMusicClipDelegate;
	public static EndOfSoundClipDelegate endOfSoundClipDelegate;
	
	//Public variables
	public static float soundVolumeAtMic = 0.4f;
	public static float musicVolumeAtMic = 0.7f;
	public static float maxVolumeDistance = 50f;
	
	//Private VAriables
	private AudioSource currentMusic;
	private bool isMuted;
	
	public bool EffectsMuted{
		get { return isMuted;}
	}
	
	public bool MusicMuted{
		get { return isMusicMuted;}
	}
	
	void Awake () {
		// Set Singleton pointer
		instance = this;
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void MuteAllSound()
	{
		if(currentMusic != null)
		{
			currentMusic.Stop();
			currentMusic = null;
			// Stopping by name works here because the coroutine is also started by its name
			// string. Without it, a pending intro wait could still start the loop clip after
			// muting.
			StopCoroutine("PlayBackgroundMusic");
		}
		isMuted = true;
		isMusicMuted = true;
	}
	
	public void EnableAllSound()
	{
		isMuted = false;
		isMusicMuted = false;
		// The currentMusic check stops a second music chain from starting if one is already
		// playing or still in its intro.
		if(introMusic != null && loopMusic != null && currentMusic == null)
		{
			StartCoroutine("PlayBackgroundMusic");
		}	
	}
	
	public void MuteMusic()
	{
		isMusicMuted = true;
		if(currentMusic != null)
		{
			currentMusic.Stop();
			currentMusic = null;
			StopCoroutine("PlayBackgroundMusic");
		}
	}
	
	public void EnableMusic()
	{
		isMusicMuted = false;
		if(introMusic != null && loopMusic != null && currentMusic == null)
		{
			StartCoroutine("PlayBackgroundMusic");
		}
	}
	
	public void MuteEffects()
	{
		isMuted = true;
	}
	
	public void EnableEffects()
	{
		isMuted = false;
	}

	private IEnumerator PlayBackgroundMusic()
	{
		currentMusic = PlayMusic(introMusic, null, 0.2f, false);
		// Length in seconds is samples divided by frequency, then 0.3 s is taken off so the loop
		// clip starts just before the intro ends. For example, 441000 samples at 44100 Hz gives 10
		// s, so the wait is 9.7 s.
		float clipLength = (introMusic.samples * (1.0f / introMusic.frequency));
		clipLength -= 0.3f;
		yield return new WaitForSeconds(clipLength);
		
		currentMusic = PlayMusic(loopMusic,null, 0.2f, true);
	}

	public AudioSource PlaySound(AudioClip iAudioClip, GameObject iParent = null, float iVolume = 0.3f, bool looped = false)
	{
		// While muted or given no clip, nothing is created and emptyAS is handed back.
		if(isMuted) return emptyAS;
		if (iAudioClip == null) return emptyAS;

		AudioSource theAS; 
		if (iParent == null){
			theAS = gameObject.AddComponent<AudioSource>();
			
			theAS.volume = soundVolumeAtMic;
		}
		else {
			theAS = iParent.AddComponent<AudioSource>();
		}
		
		// A volume of exactly 1 means "keep the current value". With no parent that is
		// soundVolumeAtMic (0.4); on a parent's new source it is the AudioSource default.
		if(iVolume != 1f)
			theAS.volume = iVolume;
		theAS.clip = iAudioClip;
		theAS.loop = looped;
		theAS.maxDistance = maxVolumeDistance;
		theAS.rolloffMode = AudioRolloffMode.Linear;
		theAS.Play();
		
		allSounds.Add(theAS);
		
		StartCoroutine(CleanUpSoundEnum(theAS));
		
		return theAS;
	}
	
	public AudioSource PlaySound(AudioClip iAudioClip,Vector3 positon, float iVolume = 0.3f, bool looped = false){
		if(isMuted) return emptyAS;
		if (iAudioClip == null) return emptyAS;
		
		AudioSource theAS; 
		GameObject theGo = new GameObject();
		theGo.transform.position = positon;
		theAS = theGo.AddComponent<AudioSource>();
			
		theAS.volume = soundVolumeAtMic;
		
		
		AutoDestroy theAutoDestruct = theGo.AddComponent<AutoDestroy>();
		// The temporary GameObject removes itself 0.1 s after the clip's length. The cleanup
		// coroutine only removes the AudioSource component.
		theAutoDestruct.destroyAfter = iAudioClip.length + 0.1f;
		
		if(iVolume != 1f)
			theAS.volume = iVolume;
		theAS.clip = iAudioClip;
		theAS.loop = looped;
		theAS.maxDistance = maxVolumeDistance;
		theAS.rolloffMode = AudioRolloffMode.Linear;
		theAS.Play();
		
		allSounds.Add(theAS);
		
		StartCoroutine(CleanUpSoundEnum(theAS));
		
		return theAS;
	}

	public AudioSource PlayMusic(AudioClip iAudioClip, GameObject iParent = null, float iVolume = 1, bool looped = false)
	{
		if(isMusicMuted) return emptyAS;
		if (iAudioClip == null) return emptyAS;
		AudioSource theAS; 
		if (iParent == null){
			theAS = gameObject.AddComponent<AudioSource>();
			
			theAS.volume = soundVolumeAtMic;
		}
		else {
			theAS = iParent.AddComponent<AudioSource>();
		}
		
		if(iVolume != 1f)
			theAS.volume = iVolume;
		theAS.clip = iAudioClip;
		theAS.loop = looped;
		theAS.maxDistance = maxVolumeDistance;
		theAS.rolloffMode = AudioRolloffMode.Linear;
		theAS.Play();
		
		allSounds.Add(theAS);
		
		StartCoroutine(CleanUpSoundEnum(theAS));
		
		return theAS;
	}	
		
	/*
	 * Helper Functions and Enums
	 */
	private IEnumerator CleanUpSoundEnum(AudioSource iAudioSource)
	{
		// Checked once per frame. A paused source keeps a nonzero time, so it is not cleaned up. A
		// looped source keeps playing, so its cleanup never runs.
		do
		{
			yield return null;
		} while ( iAudioSource != null && (iAudioSource.isPlaying || iAudioSource.time != 0f));
		int intanceID = 0;
		string clipName = string.Empty;
		// If the source was already destroyed, the listener gets an empty clip name and instance
		// ID 0.
		if (iAudioSource != null) {
			clipName = iAudioSource.clip.name;
			intanceID = iAudioSource.gameObject.GetInstanceID();
		}
		
		if(allSounds.Contains(iAudioSource))
			allSounds.Remove(iAudioSource);
		if (iAudioSource != null){
			// Only the AudioSource component is destroyed, not the GameObject it sits on.
			GameObject.Destroy(iAudioSource);
		}
		

		// Every clip played through PlaySound or PlayMusic, music included, reports its end here.
		if (endOfSoundClipDelegate != null) {
			endOfSoundClipDelegate.Invoke (clipName, intanceID);
		}
	}
}
