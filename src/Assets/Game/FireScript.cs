/*
 * Drives a fire particle system: it toggles emission, and also the attached light when the stored
 * Quality setting is above 1. It can jump playback time and tint the particle material.
 */
using UnityEngine;

public class FireScript : MonoBehaviour {

	public float startLife = 0.6f;
	private int quality = 1;

	private void Start () {
	
		// With the default of 1, Emission never switches the light on.
		quality = UserPrefs.GetInt("Quality", 1);
	
	}
	
	public void Emission ( bool state ) {
	
		transform.particleSystem.startLifetime = startLife;
		transform.particleSystem.enableEmission = state;
		if ( quality > 1 ) transform.light.enabled = state;
	
	}
	
	public void Restart ( bool state ) {
	
		// Jumps playback to 50 s when starting and back to 0 when stopping.
		transform.GetComponent<ParticleSystem>().time = state ? 50 : 0;
		Emission(state);
	
	}
	
	public void FireColor ( Color color ) {
	
		transform.GetComponent<ParticleSystem>().renderer.material.SetColor("_TintColor", color);
	
	}
}
