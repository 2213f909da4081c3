/*
 * Handles in-game pause, resume, restart and quit buttons and the Escape key. Pausing goes to
 * GameScript, using the multiplayer call when Setting.multiMode is set; restarting or quitting
 * goes through LoadLevel, which swaps the game panels for a loading panel and starts an async
 * scene load that Update tracks.
 */
using UnityEngine;

public class GameButton : MonoBehaviour {

	public GameScript gameScript;
	public GameObject gameGuiObj;
	public GameObject gamePauseObj;
	public GameObject gameOverObj;
	public GameObject multiOverObj;
	public GameObject gameLoadingObj;
	public Transform camContainer;
	public Transform camTarget;
	
	private AsyncOperation asyncLevel;
	/// <summary>
	/// Empty until LoadLevel sets it; Update treats a non-empty value as proof that asyncLevel
	/// exists.
	/// </summary>
	private string loadLevel = string.Empty;
	
	private void Update () {
	
		if (Input.GetKeyUp(KeyCode.Escape)) BtnPause();
		
		// The load's progress runs from 0 to 1, so it maps directly onto the loading bar's fill.
		if (loadLevel != string.Empty)
			gameLoadingObj.transform.Find("Foreground").GetComponent<UISprite>().fillAmount = asyncLevel.progress;
	
	}
	
	private void BtnView () {

		if (!Setting.gameEnded && !Setting.gamePaused)
			gameScript.ChangeViewMode();
		
	}
	
	public void BtnRestart () {

		Adunion4Unity.Instance.CloseBanner();
		LoadLevel(Application.loadedLevelName);
		
	}
	
	public void BtnResume () {

		Adunion4Unity.Instance.CloseBanner();
		if (Setting.multiMode) {
			gameScript.MultiPause( false );
		} else {
			gameScript.Pause( false );
		}		
	}
	
	public void BtnPause () {

        Debug.Log("+++ GameButton.BtnPause()");
		Adunion4Unity.Instance.ShowFullScreenAd("11");
		Adunion4Unity.Instance.ShowBanner("8");
		
		if ( gameScript.tutorialMode ) {
			UserPrefs.SetInt("Tutorial", 1);
			gameScript.Tutorial(0, 0);
			LoadLevel("Menu");
		} else if ( gameScript.tourEnded ) {
			LoadLevel("Menu");
		} else {
			// Toggles by passing the opposite of the current paused state.
			if (Setting.multiMode) {
				gameScript.MultiPause( !Setting.gamePaused );
			} else {
				gameScript.Pause( !Setting.gamePaused );
			}
		}
		
	}
	
	public void LoadLevel ( string level ) {
	
		Setting.HideAdMob();
		
		GameObject.Find("GameBoard").transform.Find("Camera").camera.rect = new Rect(0f, 0f, 1f, 1f);
		// Stops this component's pending invokes and coroutines before the scene switch.
		CancelInvoke();
		StopAllCoroutines();
		loadLevel = level;
		gameGuiObj.SetActive(false);
		gamePauseObj.SetActive(false);
		gameOverObj.SetActive(false);
		gameLoadingObj.SetActive(true);
		asyncLevel = Application.LoadLevelAsync(loadLevel);

	}
	
	private void BtnMultiQuit(){
	
		gameScript.multiPlayer.Escape();
		LoadLevel("Menu");
	
	}


}
