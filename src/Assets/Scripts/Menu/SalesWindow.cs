/*
 * A sales popup that plays its close animation and records that it is closed.
 */
using UnityEngine;

public class SalesWindow : MonoBehaviour {

	public bool isWindowOpen;

	public void BtnCloseTicket () {
		isWindowOpen = false;
		animation.Play("popup_close");
	}
}
