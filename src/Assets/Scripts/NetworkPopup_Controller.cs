/*
 * Fetches a list of promotional entries from a server, downloads a large and a small image for
 * each, and shows them in a popup drawn by its own camera. checkFromServer parses the reply and
 * checks a minimum interval against a Unix timestamp kept in PlayerPrefs. It then starts two
 * downloadImage coroutines per entry, and the popup opens once the first entry has both textures.
 * While the popup is open, NGUI mouse and touch input is switched off and later restored. Update
 * turns clicks into close, open-link or select-icon actions. The first entry's small image is also
 * cached as a PNG that the static helpers read back.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkPopup_Controller : MonoBehaviour {

	public GameObject popupGO, popupBg, close, installButton, outline, selected, big;
	public Transform popupContainer;
	public Camera popupCamera;
	public Collider closeCollider;
	public GameObject[] icons;
	public string bundle;
	public bool autoDisplay = true;

	const int MAX_ADS = 5;

	/// <summary>
	/// Each entry holds the server's "image", "big_image", "click" and "link" values and later
	/// gains "big_texture" and "icon_texture" as downloads finish; the list index is the slot
	/// number shared with icons.
	/// </summary>
	List<Hashtable> adsList = new List<Hashtable>();
	/// <summary>
	/// Previous useMouse per UICamera, kept so enableNGUIClicks can put it back; oldUseTouch does
	/// the same for touch.
	/// </summary>
	Hashtable oldUseMouse = new Hashtable();
	Hashtable oldUseTouch = new Hashtable();
	
	static string httpURL = "http://ads.example/ad_gate.php";
	
	static int waitingDownloads;
	static int selectedIndex;
	static int minInterval;
	/// <summary>
	/// Set in Awake, so static calls and isOpen checks go to the most recently awakened controller.
	/// </summary>
	static NetworkPopup_Controller instance;
	static float oldAspect;
	
	/// <summary>
	/// Raised when a server check starts and cleared when it fails, is refused, or the popup
	/// closes, so displayPopup cannot start a second check meanwhile.
	/// </summary>
	bool isOpen;
	/// <summary>
	/// When true, the next check skips the minimum-interval test; it is cleared once that test has
	/// been passed.
	/// </summary>
	public static bool displayFromClick;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	/// <summary>
	/// Any stored value is removed before Add, because Hashtable.Add throws on a duplicate key when
	/// this runs twice.
	/// </summary>
	void disableNGUIClicks() {
		foreach(Camera camera in Camera.allCameras) {UICamera ui = camera.GetComponent<UICamera>();
		    if(ui != null) {
		    	if (oldUseMouse.Contains(ui)) {
		    		oldUseMouse.Remove(ui);
		    	}
		    	oldUseMouse.Add(ui, ui.useMouse);
		    	ui.useMouse = false;
		    	
		    	if (oldUseTouch.Contains(ui)) {
		    		oldUseTouch.Remove(ui);
		    	}
		    	oldUseTouch.Add(ui, ui.useTouch);
		    	ui.useTouch = false;
		    }
		}
	}

	/// <summary>
	/// A UI camera with no stored value, such as one created while the popup was open, gets both
	/// inputs switched on.
	/// </summary>
	void enableNGUIClicks() {
		foreach(Camera camera in Camera.allCameras) {
			UICamera ui = camera.GetComponent<UICamera>();
		    if(ui != null) {
		    	if (oldUseMouse.Contains(ui)) {
		    		ui.useMouse = (bool)oldUseMouse[ui];
		    	} else {
		    		ui.useMouse = true;
		    	}
		    	if (oldUseTouch.Contains(ui)) {
		    		ui.useTouch = (bool)oldUseTouch[ui];
		    	} else {
		    		ui.useTouch = true;
		    	}
		    }
		}
	}

	// Use this for initialization
	void Start () {
		if (autoDisplay == true && NetworkPopup_Variables.didDisplayAd == false && instance.isOpen == false) {
			StartCoroutine("checkFromServer");
		}

		popupCamera.depth = 200f;
	}

	public void CheckAd()
	{
		StartCoroutine("checkFromServer");
		popupCamera.depth = 200f;
	}
	
	public static bool isIconReady() {
		if (File.Exists(Application.persistentDataPath + "/networkIcon.png")) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// If reading or decoding throws, the cached file is deleted so that isIconReady returns false
	/// afterwards.
	/// </summary>
	public static Texture2D getIconTexture() {
		Texture2D t = null;
		try {
			byte[] imageBytes = File.ReadAllBytes (Application.persistentDataPath + "/networkIcon.png");
			t = new Texture2D (128,128,TextureFormat.RGBA32,false);
			t.LoadImage (imageBytes);
		} catch(Exception ex) {
			Debug.Log("NetworkPopupException: " + ex.ToString());
			File.Delete(Application.persistentDataPath + "/networkIcon.png");
			return null;
		}
		return t;
	}
	
	/// <summary>
	/// Orthographic size is half the view height; in portrait, with aspect 0.5 the size becomes 12,
	/// so the width is 2*12*0.5 = 12, the same height a landscape view gets from size 6.
	/// </summary>
	void resizeCamera() {
		if (oldAspect == popupCamera.aspect) {
			return;
		}
		oldAspect = popupCamera.aspect;
		if (popupCamera.aspect <= 1.0f) {
			popupCamera.orthographicSize = 6.0f/popupCamera.aspect;
		} else {
			popupCamera.orthographicSize = 6.0f;
		}
	}
	
	void saveIconTexture(Texture2D texture) {
		byte[] bytes = texture.EncodeToPNG();
		FileStream fileStream = File.Open (Application.persistentDataPath + "/networkIcon.png", FileMode.Create);
		BinaryWriter bw = new BinaryWriter(fileStream);
		bw.Write(bytes);
		fileStream.Close();
	}
	
	public static void displayPopup() {
		if (instance.isOpen) {
			Debug.Log("NetworkPopupAlreadyOpen");
			return;
		}
		instance.StartCoroutine("checkFromServer");
	}
	
	/// <summary>
	/// Restarting the timer holds the chosen picture for 5 seconds before cycling resumes every 2
	/// seconds.
	/// </summary>
	void iconClicked(int index) {
		changeBigPicture(index);
		CancelInvoke("changeSelected");
		InvokeRepeating("changeSelected", 5*Time.timeScale, 2*Time.timeScale);
	}
	
	void changeBigPicture(int index) {
		selectedIndex = index;
		big.GetComponent<MeshRenderer>().material.mainTexture = getBigTexture(index);
		selected.transform.localPosition = icons[index].transform.localPosition+new Vector3(0,0,0.5f);
	}
	
	/// <summary>
	/// The popup shrinks over 0.3 seconds, and closePopup hides it and restores input when the
	/// shrinking ends.
	/// </summary>
	void closeClicked() {
		StartCoroutine( Auto.ScaleTo (popupContainer, new Vector3(0.1f, 0.1f, 0.1f), 0.3f*Time.timeScale ) );
		Invoke("closePopup", 0.3f*Time.timeScale);
		
	}
	
	void closePopup() {
		setActive(false);
		instance.isOpen = false;
		CancelInvoke("changeSelected");
		enableNGUIClicks();
	}
	
	/// <summary>
	/// Wraps over ready entries only; with 3 ready, index 2 moves to 0.
	/// </summary>
	void changeSelected() {
		changeBigPicture((selectedIndex+1)%totalReadyAds());
	}
	
	int totalReadyAds() {
		int total = 0;
		for (int i=0;i<MAX_ADS;i++) {
			if(slotReady(i)) {
				total ++;
			}
		}
		return total;
	}
	
	void showPopup() {
		NetworkPopup_Icon.setSpinning(false);
		disableNGUIClicks();
		// Seconds since 1970 by the local clock, the same measure checkFromServer compares against
		// camp_seq.
		int unixTimestamp = (int)(DateTime.Now.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
		PlayerPrefs.SetInt("lastNetPop", unixTimestamp);
		NetworkPopup_Variables.didDisplayAd = true;
		popupContainer.localScale = Vector3.one*0.1f;
		setActive(true);
		changeBigPicture(0);
		StartCoroutine( Auto.ScaleTo (popupContainer, Vector3.one, 0.3f*Time.timeScale ) );
		InvokeRepeating("changeSelected", 5*Time.timeScale, 2*Time.timeScale);
	}
	
	void setActive(bool isActive) {
		popupContainer.gameObject.SetActive(isActive);
		popupBg.SetActive(isActive);
		big.SetActive(isActive);
		close.SetActive(isActive);
		installButton.SetActive(isActive);
		outline.SetActive(isActive);
		selected.gameObject.SetActive(isActive);
		popupCamera.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Sends a request to the click URL without waiting for the reply, then opens the link URL.
	/// </summary>
	void bannerClicked() {
		new WWW((string)adsList[selectedIndex]["click"]);
		Application.OpenURL((string)adsList[selectedIndex]["link"]);
	}
	
	// Update is called once per frame
	void Update () {
		resizeCamera();
		if (Input.GetMouseButtonDown(0)) {
			// The click becomes a world point on the popup camera, and a ray cast toward +z finds
			// the collider under it.
			Vector3 mousePos = popupCamera.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(mousePos, new Vector3(0,0,1), out hit)) {
				if (hit.collider == closeCollider) {
					closeClicked();
				} else if (hit.collider == big.collider || hit.collider == installButton.collider) {
					bannerClicked();
				} else {
					for (int i = 0; i < MAX_ADS; i ++) {
						if (hit.collider == icons[i].collider) {
							iconClicked(i);
						}
					}
				}
			}
		}
	}
	
	IEnumerator checkFromServer() {
		// Set before the request so that a second displayPopup is refused while this one waits.
		instance.isOpen = true;
		string platform = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
		WWW www = new WWW (httpURL+"?bundle="+bundle+"&os="+platform);
		yield return www;
		try {
			
			if (www.error != null) {
				Debug.Log("NetworkPopupError: " + www.error);
				instance.isOpen = false;
				yield break;
			}
			
			Dictionary<string, object> dict = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
			
			// check status
			bool status = (bool)dict["status"];
			
			if (status == false) {
				instance.isOpen = false;
				NetworkPopup_Icon.setActive(false);
				File.Delete(Application.persistentDataPath + "/networkIcon.png");
				yield break;
			}
			
			// check for limit
			minInterval = (int)(long)dict["camp_seq"];
			int unixTimestamp = (int)(DateTime.Now - new DateTime(1970,1,1)).TotalSeconds;
			int lastAdTimestamp = PlayerPrefs.GetInt("lastNetPop", 0);
			// Example: last shown at 1000, camp_seq 3600, now 4000; 1000 + 3600 = 4600 > 4000, so
			// it waits unless opened by a click.
			if (displayFromClick == false && lastAdTimestamp + minInterval > unixTimestamp) {
				instance.isOpen = false;
				Debug.Log("NetworkPopupShouldWait");
				yield break;
			}
			displayFromClick = false;
			
			List<object> ads = (List<object>)dict["data"];
			adsList = new List<Hashtable>();
			
			// At most MAX_ADS entries are read, and those missing any of the four keys are
			// skipped, so the slots in adsList stay contiguous.
			for (int i = 0; i < Mathf.Min(ads.Count, MAX_ADS) ; i++) {
				object image;
				object big_image;
				object click;
				object link;
				if (((Dictionary<string,object>)ads[i]).TryGetValue("image", out image) &&
					((Dictionary<string,object>)ads[i]).TryGetValue("big_image", out big_image) &&
					((Dictionary<string,object>)ads[i]).TryGetValue("click", out click) &&
					((Dictionary<string,object>)ads[i]).TryGetValue("link", out link)) {
				
					Hashtable ad = new Hashtable();
					ad.Add("image", image);
					ad.Add("big_image", big_image);
					ad.Add("click", click);
					ad.Add("link", link);
					
					adsList.Add(ad);
					int slot = adsList.Count - 1;
				
					StartCoroutine( downloadImage(slot, true, (string)big_image) );
					StartCoroutine( downloadImage(slot, false, (string)image) );
					waitingDownloads += 2;
				}
				
				Debug.Log("network popup will show");
			}
		}
		catch (Exception ex) {
			Debug.Log("NetworkPopupException: " + ex.ToString());
		}
	}
	
	/// <summary>
	/// Whichever of a slot's two downloads finishes second makes that slot ready; the popup opens
	/// when slot 0 becomes ready, and only once, because activeSelf is checked first.
	/// </summary>
	IEnumerator downloadImage(int id, bool isBig, string url) {
		WWW www = new WWW(url);
		yield return www;
		
		waitingDownloads--;
		
		if (www.error != null) {
			// The popup cannot open without slot 0, so a failure there releases isOpen.
			if (id == 0) instance.isOpen = false;
			yield break;
		}
		
		// Only the first entry's small image is cached to disk for the static getIconTexture.
		if (id == 0 && isBig==false) {
			saveIconTexture(www.texture);
		}
		
		if (isBig) {
			adsList[id].Add("big_texture", www.texture);
		} else {
			adsList[id].Add("icon_texture", www.texture);
		}
		
		if (slotReady(0)) {
			big.GetComponent<MeshRenderer>().material.mainTexture = getBigTexture(0);
			if (!popupContainer.gameObject.activeSelf) {
				showPopup();
				NetworkPopup_Icon.setActive(true);
			}
		}
		if (slotReady(id)) {
			icons[id].SetActive(true);
			icons[id].GetComponent<MeshRenderer>().material.mainTexture = getIconTexture(id);
		}
	}
	
	Texture getBigTexture(int index) {
		return (Texture) adsList[index]["big_texture"];
	}
	
	Texture getIconTexture(int index) {
		return (Texture) adsList[index]["icon_texture"];
	}
	
	/// <summary>
	/// A slot counts as ready only when both textures have arrived; an index past the end of the
	/// list returns false.
	/// </summary>
	bool slotReady(int index) {
		if (adsList.Count>index && adsList[index].Contains("big_texture") && adsList[index].Contains("icon_texture")) {
			return true;
		}
		return false;
	}
}
