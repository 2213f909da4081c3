/*
 * xUnit tests for the Game scene. Each one starts the scene through Play.Start with chosen
 * Tutorial, Quality and mode values, then drives it with Play.Do step strings. They check pause
 * and view, restart and tour end, tutorial exit, bonus movement and pickup, camera follow, crowd
 * animation, ball effects and fire by reading scene objects and Setting statics.
 */
using UnityEngine;
using Xunit;

public class GameTests {
	/// <summary>
	/// The prefs and mode are set inside the before action because Play.Start restores Setting's
	/// statics first, so a mode set earlier would be lost. The defaults are tutorial already seen
	/// (1), mode value 0 and quality 1.
	/// </summary>
	static GameScript Game(int tutorial = 1, GameModes mode = 0, int quality = 1) {
		Play.Start("Game", () => { PlayerPrefs.SetInt("Tutorial", tutorial); PlayerPrefs.SetInt("Quality", quality); Setting.currentMode = mode; });
		return Player.Find("Game").GetComponent<GameScript>();
	}

	/// <summary>
	/// Viewport width of the board camera; the tests read 1 as the full-width view and anything
	/// less as the split view.
	/// </summary>
	static float View => Player.Find("GameBoard/Camera").camera.rect.width;

	[Fact]
	public void PauseViewRestartAndTourEnd() {
		GameScript game = Game();
		Play.Do("key Escape", "Game BtnView");
		Assert.True(Play.Active("Pause") && Time.timeScale == 0 && View == 1);
		Play.Do("Game BtnPause", "Game BtnView");
		Assert.False(Play.Active("Pause") || Time.timeScale == 0 || View == 1);
		Setting.gameEnded = Setting.multiMode = true;
		Play.Do("Game BtnView", "Game BtnPause");
		Assert.True(Play.Active("Pause") && Time.timeScale == 1 && View < 1);
		Play.Do("Game BtnRestart", "wait 0.3");
		// The first argument is read before the assignment, so the old script is compared with the
		// new one and game then holds the new one.
		Assert.NotSame(game, game = Player.Find("Game").GetComponent<GameScript>());
		game.tourEnded = true;
		Play.Do("Game BtnPause", "wait 0.3");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void TutorialEscapeLoadsMenu() {
		// Tutorial 0 means not yet seen; Escape marks it seen and starts the loading bar within
		// 0.05, and Menu is loaded by 0.25.
		Game(0);
		Play.Do("key Escape", "wait 0.05");
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
		Assert.True(Player.Find("Loading/Foreground").GetComponent<UISprite>().fillAmount > 0);
		Play.Do("wait 0.2");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void BonusMovesAndIsTakenUnlessHiddenOrShotEnded() {
		Game();
		Transform bonus = Player.Find("Bonus").transform;
		// In Zigzag mode the bonus stays between heights 0.3 and 1.9.
		Play.Do("Bonus Show Zigzag 0.5");
		Assert.InRange(bonus.localPosition.y, 0.3f, 1.9f);
		bonus.localPosition = new Vector3(-2.6f, 0.3f, 0);
		Play.Do("wait 1");
		// From (-2.6, 0.3) one second of Zigzag moves it 0.5 right and 0.5 up; the check compares
		// the text form.
		Assert.Equal("(-2.10, 0.80, 0.00)", bonus.localPosition.ToString());
		Play.Do("Bonus Show Tween 0.5");
		bonus.localPosition = new Vector3(2.6f, 1, 0);
		Play.Do("wait 1");
		// Tween moves only x, from 2.6 to 2.1, and keeps y at 1.
		Assert.Equal("(2.10, 1.00, 0.00)", bonus.localPosition.ToString());
		// The trigger while hidden takes nothing, and Static shows it again for the pickup checks
		// below.
		Play.Do("Bonus Hide", "Bonus OnTriggerEnter Ball", "Bonus Show Static 0");
		Setting.shootEnded = true;
		Play.Do("Bonus OnTriggerEnter Ball");
		// After the shot has ended the ball does not collect the bonus.
		Assert.Equal(GameBonus.None, Setting.currentBonus);
		Setting.shootEnded = false;
		Play.Do("Bonus OnTriggerEnter Ball");
		Assert.Equal(GameBonus.ExtraBall, Setting.currentBonus);
		Assert.Equal("bonus", Player.Find("Sounds").GetComponent<AudioSource>().lastOneShot.name);
		Assert.True(Play.Active("Icons/BonusBall"));
	}

	[Theory]
	[InlineData(GameModes.None, 45)]
	[InlineData(GameModes.Dribbling, 60)]
	public void CameraFollowsBallAndGoesBack(GameModes mode, float fov) {
		Game(1, mode);
		Camera cam = Player.Find("MainCamera").camera;
		Play.Do("MainCamera FollowBall true", "wait 1");
		// The comparison binds as (fieldOfView > 45) == (fov == 45): in mode None the follow view
		// widens past 45, while in Dribbling it ends at 45 or less; in both the camera moves
		// forward past z -11.
		Assert.True(cam.transform.position.z > -11 && cam.fieldOfView > 45 == (fov == 45));
		Play.Do("MainCamera FollowBall false");
		// Turning follow off puts the camera back at (0, 1.5, -12), looking along (0, -0.5, 12)
		// normalized, with the mode's own field of view.
		Assert.Equal(new Vector3(0, 1.5f, -12), cam.transform.position);
		Assert.Equal(new Vector3(0, -0.5f, 12).normalized, cam.transform.forward);
		Assert.Equal(fov, cam.fieldOfView);
	}

	/// <summary>
	/// Runs a command, waits, then samples the crowd texture's y offset ten times at 0.1 steps over
	/// about one second. Multiplying by 16 turns the offset into a count of sixteenths, which must
	/// stay in the inclusive range from..to.
	/// </summary>
	static void Crowd(string command, float wait, float from, float to) {
		Play.Do(command, "wait " + wait);
		for (int i = 0; i < 10; i++) {
			Play.Do("wait 0.1");
			Assert.InRange(Player.Find("Crowd").GetComponent<CrowdScript>().crowdsMaterial.GetTextureOffset("_MainTex").y * 16, from, to);
		}
	}

	[Fact]
	public void CrowdCheersChainsAndCrowds() {
		Game();
		// A cheer holds the offset between 10 and 15 after 1.2, falls back to 1..6 after a further
		// 1.8, and Chains keeps it at 0.
		Crowd("Crowd Cheer 3", 1.2f, 10, 15);
		Crowd("wait 0", 1.8f, 1, 6);
		Crowd("Crowd Chains", 0, 0, 0);
		Crowd("Crowd Crowds", 1.2f, 10, 15);
		Crowd("Crowd Crowds", 1, 1, 6);
	}

	[Fact]
	public void EffectsOnTheBall() {
		Game();
		Effects ball = Player.Find("Ball").GetComponent<Effects>();
		// Electric shows after 0.35; Fire then plays its particles.
		Play.Do("Ball ChangeEffect Electric", "wait 0.35");
		Assert.True(Play.Active("Ball/Electric"));
		Play.Do("Ball ChangeEffect Fire");
		Assert.True(Play.Active("Ball/Fire") && ball.fire.isPlaying);
		Play.Do("Ball ChangeEffect Stars", "wait 1");
		// Stars swaps in the "stars" texture, and after one second the electric object is turned
		// 100 to 102 degrees about z.
		Assert.Equal("stars", ball.electricRenderer.material.mainTexture.name);
		Assert.InRange(ball.electricObj.transform.localEulerAngles.z, 100, 102);
		Play.Do("Ball ChangeEffect Trail5");
		Assert.False(Play.Active("Ball/Electric") || Play.Active("Ball/Fire"));
		// Trail5 hides both effect objects and tints the trail (0.4, 0, 0, 0.6); None then
		// switches the trail renderer off.
		Assert.Equal(new Color(0.4f, 0, 0, 0.6f), ball.trailRenderer.material.GetColor("_TintColor"));
		Play.Do("Ball ChangeEffect None");
		Assert.False(ball.trailRenderer.enabled);
	}

	[Theory]
	[InlineData(1, true)]
	[InlineData(2, false)]
	public void FireAndLightAboveQuality1(int quality, bool light) {
		// Restart true puts the particle time at 50, and FireColor takes four comma-separated
		// parts. Per the data, the light stays on at quality 1 and is off at quality 2.
		Game(1, 0, quality);
		GameObject fire = Player.Find("Fire");
		Play.Do("Fire Restart true", "Fire FireColor 1,0.5,0,1");
		Assert.Equal(50, fire.particleSystem.time);
		Assert.Equal(new Color(1, 0.5f, 0), fire.renderer.material.GetColor("_TintColor"));
		Play.Do("Fire Restart false");
		Assert.False(fire.particleSystem.enableEmission);
		Assert.Equal(light, fire.light.enabled);
	}
}
