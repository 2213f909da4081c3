/*
 * Plays audio through three AudioSources, scaling requested volumes by stored levels: music by
 * musicVolume, one-shots and ambiance by soundsVolume, and skipping one-shots when soundsVolume
 * isn't positive.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioClip beepSound, bonusSound, levelUpSound, coinSound;
	public AudioSource sounds, music, ambiance;
	public float soundsVolume = 1.0f, musicVolume = 1.0f;

	public void PlayOneShot ( AudioClip clip, float volume = 1.0f ) {
		if (soundsVolume > 0) sounds.PlayOneShot(clip, volume * soundsVolume);
	}

	public void PlayCoinSound ( float volume ) {
		PlayOneShot(coinSound, volume);
	}

	public void PlayMusic ( float volume ) {
		music.volume = volume * musicVolume;
		music.Play();
	}

	public void PlayAmbiance ( float volume ) {
		ambiance.volume = volume * soundsVolume;
		ambiance.Play();
	}
}
