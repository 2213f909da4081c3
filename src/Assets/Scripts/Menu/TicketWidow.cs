/*
 * A ticket popup. Opening and closing play the popup animations and keep isWindowOpen in step.
 */
using UnityEngine;

public class TicketWidow : MonoBehaviour {

	public bool isWindowOpen;

	public void BtnOpenTicket () {
		isWindowOpen = true;
		animation.Play("popup_open");
	}

	public void BtnCloseTicket () {
		isWindowOpen = false;
		animation.Play("popup_close");
	}
}
