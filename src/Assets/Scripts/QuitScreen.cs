/*
 * Quit-confirmation popup: opening it requests a full-screen ad and a banner, then plays the open
 * animation. Yes quits the application, and No or close plays the close animation and clears
 * isWindowOpen.
 */
using UnityEngine;

public class QuitScreen : MonoBehaviour {
	
	public bool		isWindowOpen;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void BtnClose() {
		isWindowOpen = false;
		animation.Play("popup_close");
	}
	
	public void BtnOpen() {
		Debug.Log("+++ QuitScreen.BtnOpen()");
		
		Adunion4Unity.Instance.ShowFullScreenAd("13");
		Adunion4Unity.Instance.ShowBanner("8");
		
		isWindowOpen = true;
		animation.Play("popup_open");
	}
	
	public void QuitYes() {
		Debug.Log("+++ QuitScreen.QuitYes()");
		Application.Quit();
	}
	
	public void QuitNo() {
		BtnClose();
	}
}
