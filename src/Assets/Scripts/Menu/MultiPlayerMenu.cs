/*
 * Shows and hides the multiplayer menu's sub-panels and remembers the current sub-menu. OpenRooms
 * hides the room list and searching panel first, then shows only the room list.
 */
using UnityEngine;

public class MultiPlayerMenu : MonoBehaviour {

	public GameObject rooms, searchingMenu, playerProfile;
	public MultiPlayer multiPlayer;
	public CurrentMenu currentMenu;

	public enum CurrentMenu {
		none,
		search,
		friends,
		history
	}

	public void OpenRooms () {
		HideAll();
		rooms.SetActive(true);
		currentMenu = CurrentMenu.none;
	}

	public void HideAll () {
		rooms.SetActive(false);
		searchingMenu.SetActive(false);
	}

	public void CloseAllMulti () {
		HideAll();
		currentMenu = CurrentMenu.none;
	}
}
