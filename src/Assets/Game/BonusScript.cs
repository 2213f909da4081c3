/*
 * A bonus pickup that, once shown, is placed at a random point inside a fixed rectangle and can
 * drift inside it. When a collider named "Ball" enters its trigger while it is active and the shot
 * has not ended, it freezes, switches its look, records its type in Setting.currentBonus and plays
 * the bonus sound. For ExtraBall and ExtraTime it also asks gameScript to show the matching icon.
 * Show relies on references cached in Start, so it must not run before Start.
 */
using UnityEngine;

public class BonusScript : MonoBehaviour {
	
	public GameScript gameScript;
	public GameBonus bonusType;
	public MotionTypes motionType;
	public float motionSpeed = 0.2f;
	public bool myState;
	
	/// <summary>
	/// Cached in Start; if Show is called earlier, myRenderer is still null and Show throws a
	/// NullReferenceException.
	/// </summary>
	private Transform myTransform;
	private Material myMaterial;
	private MeshRenderer myRenderer;

	/// <summary>
	/// Direction flags: true moves the axis upward (+), false downward; Update flips them when the
	/// position leaves the bounds.
	/// </summary>
	private bool dirX, dirY;
	private SoundManager soundManager;
	
	/// <summary>
	/// With minSize this bounds both random placement and bouncing: x from -2.5 to 2.5, y from 0.4
	/// to 1.8.
	/// </summary>
	private Vector2 maxSize = new Vector2(2.5f, 1.8f);
	private Vector2 minSize = new Vector2(-2.5f, 0.4f);
		
	private void Start () {

		soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		
		myTransform = transform;
		myMaterial = renderer.material;
		myRenderer = transform.GetComponent<MeshRenderer>();
	
	}
	
	public void Show (MotionTypes type, float speed) {

		myState = true;
		motionType = type;
		motionSpeed = speed;
		
		myRenderer.enabled = true;
		// Resets the texture offset to zero, undoing the half-width shift Affect applies.
		myMaterial.SetTextureOffset("_MainTex", new Vector2(0, 0));
        myTransform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        myTransform.localPosition = new Vector3( Random.Range(minSize.x, maxSize.x), Random.Range(minSize.y, maxSize.y), 0 );
		
	}
	
	public void Hide () {
	
		myState = false;
		motionType = MotionTypes.Static;
		renderer.enabled = false;

	}
	
	/// <summary>
	/// Clearing myState makes OnTriggerEnter ignore later hits, so one bonus applies once.
	/// </summary>
	private void Affect () {
	
		myState = false;
		motionType = MotionTypes.Static;
		
		myMaterial.SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
        myTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);		
		
		// nm stays empty for any other type; it is only read for ExtraBall and ExtraTime.
		string nm = string.Empty;
		if ( bonusType == GameBonus.ExtraBall ) nm = "BonusBall";
		if ( bonusType == GameBonus.ExtraTime ) nm = "BonusTime";
		if ( bonusType == GameBonus.FactoryX2 ) nm = "BonusX2";
		if ( bonusType == GameBonus.FactoryX4 ) nm = "BonusX4";
		if ( bonusType == GameBonus.FactoryX6 ) nm = "BonusX6";
		Setting.currentBonus = bonusType;
		soundManager.PlayOneShot( soundManager.bonusSound, 1.0f );
		if ( bonusType == GameBonus.ExtraBall || bonusType == GameBonus.ExtraTime ) gameScript.ShowIcon( nm, true );
	
	}
		
	private void Update () {
		
		Vector3 vect = myTransform.localPosition;
			
        // Each axis bounces on its own; with speed 0.2 and deltaTime 0.02 both x and y move 0.004
        // per frame, so the path is diagonal. A step can carry the position slightly past a bound
        // before the flag reverses it.
        if (motionType == MotionTypes.Zigzag)
        {
            if (vect.x < minSize.x) dirX = true;
            if (vect.x > maxSize.x) dirX = false;
			
            if (dirX)
                vect.x += motionSpeed * Time.deltaTime;
            else
                vect.x -= motionSpeed * Time.deltaTime;
				
            if (vect.y < minSize.y) dirY = true;
            if (vect.y > maxSize.y) dirY = false;

            if (dirY)
                vect.y += motionSpeed * Time.deltaTime;
            else
                vect.y -= motionSpeed * Time.deltaTime;

			myTransform.localPosition = vect;
			
        }
        // Moves along x only, between -2.5 and 2.5; y stays where Show placed it.
        if (motionType == MotionTypes.Tween)
        {

            if (vect.x < minSize.x) dirX = true;
            if (vect.x > maxSize.x) dirX = false;
            if (dirX)
                vect.x += motionSpeed * Time.deltaTime;
            else
                vect.x -= motionSpeed * Time.deltaTime;
			
			myTransform.localPosition = vect;
			
        }
		
	}
	
	public void OnTriggerEnter (Collider coll) {
	
		if ( Setting.shootEnded ) return;
		if ( !myState ) return;
		if ( coll.name == "Ball" ) Affect();
		
	}
	
	public enum MotionTypes {
		Static,
		Tween,
		Zigzag
	}

}
