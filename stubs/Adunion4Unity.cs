// Stand-in for Adunion's ad SDK: ads are printed, not shown; its exit ends the game.
using UnityEngine;

public class Adunion4Unity {
	public static Adunion4Unity Instance = new Adunion4Unity();
	public void ShowFullScreenAd(string id) => Engine.Say("Adunion ShowFullScreenAd " + id);
	public void ShowBanner(string id) => Engine.Say("Adunion ShowBanner " + id);
	public void CloseBanner() => Engine.Say("Adunion CloseBanner");
	public void ExitGame() { Engine.Say("Adunion ExitGame"); Application.Quit(); }
}
