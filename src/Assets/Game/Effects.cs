/*
 * Switches a ball's visual effect between none, an electric flicker, fire particles, rotating
 * stars and six tinted trail colours. ChangeEffect first turns every effect off, then enables just
 * the requested one. OnEnable reapplies currentEffect, so a re-activated object shows its stored
 * effect again. inStore decides whether trails are toggled through the whole trailObj or only
 * through trailRenderer. Update animates only on an object named "Ball" while time is not paused:
 * electric bursts at random intervals, and stars spin.
 */
using UnityEngine;

public class Effects : MonoBehaviour {
	
	public bool inStore;
	public GameObject electricObj;
	public Renderer electricRenderer;
	public GameObject fireObj;
	public ParticleSystem fire;
	public GameObject trailObj;
	public TrailRenderer trailRenderer;
	[HideInInspector]
	public BallEffects currentEffect;
	public Texture2D electric, stars;
	
	/// <summary>
	/// Time.time at which the next electric burst starts.
	/// </summary>
	private float timer;
	private bool anim;
	private float animTime;
	private Transform thisTransform;
	
	private void Start () {
	
		timer = Time.time + 0.3f;
		thisTransform = transform;
	
	}
	
	private void OnEnable () {
	
		ChangeEffect(currentEffect);
	
	}

	public void ChangeEffect ( BallEffects effect ) {
	
		electricObj.SetActive(false);
		fireObj.SetActive(false);
		anim = false;
		animTime = 0;
		// The store copy turns its trail off by deactivating trailObj, while the in-game ball only
		// disables the renderer.
		if ( inStore ) {
			trailObj.SetActive(false);
		} else {
			trailRenderer.enabled = false;
		}
	
		// The electric object stays inactive here; Update shows it once the timer passes, so the
		// first burst comes 0.3 s later. The scale shows 0.3 of the texture height.
		if ( effect == BallEffects.Electric ) {
			timer = Time.time + 0.3f;
			electricRenderer.material.SetTexture("_MainTex", electric);
			electricRenderer.material.SetTextureScale("_MainTex", new Vector2(1, 0.3f));
		} else if ( effect == BallEffects.Fire ) {
			fireObj.SetActive(true);
			fire.Play();
		} else if ( effect == BallEffects.Stars ) {
			electricObj.SetActive(true);
			electricRenderer.material.SetTexture("_MainTex", stars);
			electricRenderer.material.SetTextureScale("_MainTex", new Vector2(1, 1));
			electricRenderer.material.SetTextureOffset("_MainTex", new Vector2(0, 0));
		} else if ( effect != BallEffects.None ) {
			if ( inStore ) {
				trailObj.SetActive(true);
				if ( effect == BallEffects.Trail0 ) {
					trailObj.renderer.material.SetColor("_TintColor", new Color(0.18f, 0.25f, 0.1f, 0.6f));
				} else if ( effect == BallEffects.Trail1 ) {
					trailObj.renderer.material.SetColor("_TintColor", new Color(0.24f, 0.16f, 0.13f, 0.6f));
				} else if ( effect == BallEffects.Trail2 ) {
					trailObj.renderer.material.SetColor("_TintColor", new Color(0.4f, 0.25f, 0, 0.6f));
				} else if ( effect == BallEffects.Trail3 ) {
					trailObj.renderer.material.SetColor("_TintColor", new Color(0.08f, 0.08f, 0.08f, 0.6f));
				} else if ( effect == BallEffects.Trail4 ) {
					trailObj.renderer.material.SetColor("_TintColor", new Color(0.1f, 0.22f, 0.32f, 0.6f));
				} else if ( effect == BallEffects.Trail5 ) {
					trailObj.renderer.material.SetColor("_TintColor", new Color(0.4f, 0, 0, 0.6f));
				}				
			} else {
				if ( effect == BallEffects.Trail0 ) {
					trailRenderer.material.SetColor("_TintColor", new Color(0.18f, 0.25f, 0.1f, 0.6f));
				} else if ( effect == BallEffects.Trail1 ) {
					trailRenderer.material.SetColor("_TintColor", new Color(0.24f, 0.16f, 0.13f, 0.6f));
				} else if ( effect == BallEffects.Trail2 ) {
					trailRenderer.material.SetColor("_TintColor", new Color(0.4f, 0.25f, 0, 0.6f));
				} else if ( effect == BallEffects.Trail3 ) {
					trailRenderer.material.SetColor("_TintColor", new Color(0.08f, 0.08f, 0.08f, 0.6f));
				} else if ( effect == BallEffects.Trail4 ) {
					trailRenderer.material.SetColor("_TintColor", new Color(0.1f, 0.22f, 0.32f, 0.6f));
				} else if ( effect == BallEffects.Trail5 ) {
					trailRenderer.material.SetColor("_TintColor", new Color(0.4f, 0, 0, 0.6f));
				}
				trailRenderer.enabled = true;
			}
		}
		// Stored last so OnEnable and Update see the effect that was just applied.
		currentEffect = effect;
	
	}
	
	private void Update () {
	
		if (thisTransform.name == "Ball" && Time.timeScale > 0) {
			if ( currentEffect == BallEffects.Electric ) {
				if ( timer > 0 && Time.time > timer ) {	
					// The next burst is scheduled 0.4 to 4 seconds from now.
					timer = Time.time + Random.Range(0.4f, 4f);
					electricObj.SetActive(true);
					anim = true;
				}
				
				if (anim) {
					// A random offset each frame makes the bolt texture flicker.
					electricRenderer.material.SetTextureOffset("_MainTex", new Vector2(Random.Range(0f, 1f), Random.Range(0f, 1f)));
					animTime += 1;
					// animTime counts frames, so the burst ends once frames times the current
					// deltaTime passes 0.3; at deltaTime 0.04 that is after 8 frames.
					if (Time.deltaTime * animTime > 0.3f) {
						animTime = 0;
						electricObj.SetActive(false);
						anim = false;
					}
				}
			}
			
			if ( currentEffect == BallEffects.Stars ) {
				// Spins the stars at 100 degrees per second around z.
				electricObj.transform.Rotate(0, 0, Time.deltaTime * 100);
			}
		}
	
	}
}
