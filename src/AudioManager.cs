/*
 * Plays looping music from a track list and one-shot sound effects through two AudioSources that
 * Awake adds to this object, which is kept across scene loads. The static methods reach the one
 * instance through ins, so none of them may run before Awake. The music and sound switches are
 * stored in PlayerData: toggling flips the stored value and then reapplies it, music by reloading
 * the current track and effects by muting their source. currentTrack indexes music and wraps in
 * both directions.
 */
using UnityEngine;

/// <summary>
/// Plays the music and the sound effects and lives across scenes. Music stops and starts with the
/// player's music setting; effects are muted with the sound setting.
/// </summary>
public class AudioManager : MonoBehaviour {
	
	/// <summary>
	/// Set by Awake; a second AudioManager would overwrite it with itself.
	/// </summary>
	public static AudioManager ins;
	
	public AudioClip[] music;
	public AudioClip[] laughs;
	public AudioClip[] fanfare02;
	
	public AudioClip buttonClick;
	public AudioClip bombExplode;
	public AudioClip bombRumble;
	public AudioClip drillPress;
	public AudioClip fanfareA;
	public AudioClip fanfareFull;
	public AudioClip fireSnood;
	public AudioClip fireworks1;
	public AudioClip numbSkulls;
	public AudioClip pleasePurchase;
	public AudioClip redPlasmaRetract;
	public AudioClip reverseGun;
	public AudioClip rockExplode;
	public AudioClip rowBuilder;
	public AudioClip snoodBounce;
	public AudioClip snoodLand;
	public AudioClip stoneRumble;
	public AudioClip storyStepCompleted;
	public AudioClip transport;
	public AudioClip weddied;
	
	private AudioSource musicSource;
	private AudioSource sfxSource;
	/// <summary>
	/// Starts at 0; NextTrack and PreviousTrack keep it within music's bounds by wrapping.
	/// </summary>
	private int currentTrack;
	
	private void Awake(){
		ins = this;
		DontDestroyOnLoad(gameObject);
		// Music and effects get separate sources, so muting effects or stopping a track leaves the
		// other untouched.
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		sfxSource = gameObject.AddComponent<AudioSource>();
	}
	
	private void Start(){
		// Effects take the stored setting here; from then on only ToggleSFX changes the mute.
		sfxSource.mute = !PlayerData.sfxActive;
		PlayTrack();
	}
	
	private void PlayTrack(){
		// Stopping first means that with music off the clip is still swapped but stays silent, and
		// turning music on restarts the track from its beginning.
		musicSource.Stop();
		musicSource.clip = music[currentTrack];
		if (PlayerData.musicActive){
			musicSource.Play();
		}
	}
	
	public void PlaySFX(AudioClip clip){
		sfxSource.PlayOneShot(clip);
	}
	
	public static void PlayButtonClick(){
		ins.PlaySFX(ins.buttonClick);
	}
	
	public static void PlayAudioClip(AudioClip[] clips, int index){
		ins.PlaySFX(clips[index]);
	}
	
	public static void PlayRandomLaugh(){
		// The int Range excludes its maximum, so any index from 0 to Length - 1 can be picked; an
		// empty array throws.
		ins.PlaySFX(ins.laughs[Random.Range(0, ins.laughs.Length)]);
	}
	
	public static void ToggleMusic(){
		PlayerData.musicActive = !PlayerData.musicActive;
		ins.PlayTrack();
	}
	
	public static void ToggleSFX(){
		PlayerData.sfxActive = !PlayerData.sfxActive;
		ins.sfxSource.mute = !PlayerData.sfxActive;
	}
	
	public static void NextTrack(){
		// With four tracks, track 3 wraps to (3 + 1) % 4 = 0.
		ins.currentTrack = (ins.currentTrack + 1) % ins.music.Length;
		ins.PlayTrack();
	}
	
	public static void PreviousTrack(){
		// Length is added before subtracting so the value never goes negative: from 0 with four
		// tracks, (0 + 4 - 1) % 4 = 3.
		ins.currentTrack = (ins.currentTrack + ins.music.Length - 1) % ins.music.Length;
		ins.PlayTrack();
	}
	
	public static string GetCurrentTrackName(){
		return ins.music[ins.currentTrack].name;
	}
}
