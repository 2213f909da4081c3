/*
 * Controls the game scene's screen state. On load it resets the time scale and Setting's flags,
 * decides on tutorial mode and picks up a surviving MultiPlayer. Its methods toggle pause, bonus
 * icons, the board camera's viewport and the tutorial panel.
 */
using UnityEngine;

public class GameScript : MonoBehaviour {

	public GameObject pausePanel, tutorialPanel;
	public UILabel tutorialLabel;
	public Transform icons;
	public Camera boardCamera;
	public bool tutorialMode, tourEnded;
	public MultiPlayer multiPlayer;

	private void Awake () {

		// Time.timeScale and Setting's statics outlive scenes, so a game left while paused would
		// otherwise start frozen.
		Time.timeScale = 1.0f;
		Setting.gameEnded = false;
		Setting.gamePaused = false;
		Setting.shootEnded = false;
		Setting.currentBonus = GameBonus.None;
		// Tutorial mode applies only while its pref is still 0 and no mode is selected.
		tutorialMode = UserPrefs.GetInt("Tutorial", 0) == 0 && Setting.currentMode == GameModes.None;
		GameObject mObj = GameObject.Find("MultiPlayer");
		if (mObj != null) multiPlayer = mObj.GetComponent<MultiPlayer>();

	}

	private void Start () {
		Tutorial(tutorialMode ? 1 : 0, 0);
	}

	public void Pause ( bool state ) {
		// Pause stops time, while MultiPause only sets the flag and shows the panel.
		Time.timeScale = state ? 0.0f : 1.0f;
		MultiPause(state);
	}

	public void MultiPause ( bool state ) {
		Setting.gamePaused = state;
		pausePanel.SetActive(state);
	}

	public void ShowIcon ( string icon, bool state ) {
		icons.Find(icon).gameObject.SetActive(state);
	}

	public void ChangeViewMode () {
		// A width under 1 becomes full screen, and full screen becomes the top-right 30% corner.
		boardCamera.rect = boardCamera.rect.width < 1 ? new Rect(0f, 0f, 1f, 1f) : new Rect(0.7f, 0.7f, 0.3f, 0.3f);
	}

	public void Tutorial ( int step, int hint ) {
		tutorialPanel.SetActive(step > 0);
		tutorialLabel.text = Localization.Get("Tutorial" + step);
	}
}
