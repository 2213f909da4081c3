/*
 * Gives static access to the tournament panel through the instance set in Awake, so Show and Hide
 * work only after one has awoken.
 */
using UnityEngine;

public class TournamentUI : MonoBehaviour {

	public GameObject panel;
	public static bool isTournamentOpen;
	private static TournamentUI instance;

	private void Awake () {
		instance = this;
	}

	public static void Show () {
		isTournamentOpen = true;
		instance.panel.SetActive(true);
	}

	public static void Hide () {
		isTournamentOpen = false;
		instance.panel.SetActive(false);
	}
}
