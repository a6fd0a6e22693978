using UnityEngine;

/// <summary>
/// Lets a sound effect be played straight from its clip, through the AudioManager.
/// </summary>
public static class AudioClipExtension {
	
	public static void Play(this AudioClip clip){
		AudioManager.ins.PlaySFX(clip);
	}
}
