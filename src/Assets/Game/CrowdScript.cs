/*
 * Animates a crowd by moving the material's vertical texture offset through frames of a strip, and
 * re-invokes itself every timer seconds. The frame swings between 1 and 6 when idle and between 10
 * and 15 while cheering. Chains stops the loop, and Crowds toggles cheering and restarts the loop
 * if it was stopped.
 */
using UnityEngine;

public class CrowdScript : MonoBehaviour {
		
	public Material crowdsMaterial;

	private bool cheer;
	private bool direct;
	public float frameCount = 16;
	private int frame = 2;
	private bool state = true;
	private float timer = 0.1f;
	
	private void Start () {
		
		Anim();		
			
	}
	
	public void Cheer ( float time ) {
	
		cheer = true;
		// Cancelling first makes repeated calls extend the cheer instead of ending it at an
		// earlier deadline.
		CancelInvoke("EndCheer");
		Invoke("EndCheer", time);
	
	}
	
	private void EndCheer () {
	
		cheer = false;
	
	}
		
	private void Anim () {
	
		// Returning here without re-invoking ends the loop until Crowds restarts it.
		if (!state) return;
		
		if (direct) {
			frame++;
		} else {
			frame--;
		}
		
		if (!cheer) {
			if (direct) {
				if (frame >= 6) direct = false;
			} else {
				if (frame <= 1) direct = true;
			}
		} else {
			// When cheering starts from a low idle frame, the <= 10 test turns the direction
			// upward so the frame climbs into the cheer range.
			if (direct) {
				if (frame >= 15) direct = false;
			} else {
				if (frame <= 10) direct = true;
			}
		}
		
		// Frame 3 with frameCount 16 gives an offset of 0.1875.
		float pos = 1/frameCount * frame;
		crowdsMaterial.SetTextureOffset("_MainTex", new Vector2(0, pos));
	
		Invoke("Anim", timer);

	}

	private void Chains () {
	
		state = false;
		crowdsMaterial.SetTextureOffset("_MainTex", new Vector2(0, 0 ));
	
	}
	
	private void Crowds () {

		if ( !cheer ) {
			cheer = true;
			direct = true;
			timer = 0.1f;
		} else {
			cheer = false;
			direct = false;
			timer = 0.1f;	
		}
		
		if ( !state ) {
			state = true;
			Invoke("Anim", timer);
		}
		
	}

	
}
