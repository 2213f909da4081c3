/*
 * Drives a clickable network-popup icon whose static methods act through the most recently started
 * instance. Clicking marks the display as click-driven, asks the controller to show the popup and
 * starts a spinner that Update rotates each frame until setSpinning(false).
 */
using UnityEngine;

public class NetworkPopup_Icon : MonoBehaviour {
	
	public UITexture uiTexture;
	public UITexture spinnerTexture;
	public GameObject spinner;
	public UIButtonMessage uiButtonMessage;
	/// <summary>
	/// Assigned in Start; static calls made before then throw on null, and the exception is only
	/// logged.
	/// </summary>
	static NetworkPopup_Icon instance = null;
	static bool isSpinning = false;
	
	// Use this for initialization
	void Start () {
		instance = this;
		try {
			setTexture();
			setSpinning(false);
		} catch(System.Exception ex) {
			Debug.Log(ex.Message);
		}
	}
	
	public static void setSpinning(bool shouldSpin) {
		isSpinning = shouldSpin;
		try {
			instance.spinner.SetActive(shouldSpin);
		} catch(System.Exception ex) {
			Debug.Log(ex.Message);
		}
	}
	
	public static void setActive(bool isActive) {
		try {
			instance.uiTexture.enabled = isActive;
			instance.spinnerTexture.enabled = isActive;
			instance.uiButtonMessage.enabled = isActive;
			if (isActive) {
				instance.setTexture();
			}
		} catch(System.Exception ex) {
			Debug.Log(ex.Message);
		}
	}
	
	void setTexture() {
		if (NetworkPopup_Controller.isIconReady()) {
			uiTexture.material.mainTexture = NetworkPopup_Controller.getIconTexture();
		} else {
			// Hides the icon while the texture is unavailable; setActive(false) skips setTexture,
			// so this cannot recurse.
			setActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isSpinning) {
			// Scaling by deltaTime gives 1000 degrees per second about z, whatever the frame rate.
			spinner.transform.Rotate(new Vector3(0,0,-1000) * Time.deltaTime);
		}
	}
	
	void buttonClicked() {
		NetworkPopup_Controller.displayFromClick = true;
		NetworkPopup_Controller.displayPopup();
		setSpinning(true);
	}
}
