/*
 * Shows one shared modal popup. Show fills in the text and picks buttons by type, and Ok, Cancel
 * or Dismiss close the popup and run the matching callback.
 */
using System;
using UnityEngine;

public class MessageBox : MonoBehaviour {

	public GameObject popup, okButton, cancelButton;
	public UILabel textLabel;

	public static Action messageOk, messageCancel;
	public static MessageBoxType messageType = MessageBoxType.None;

	private static MessageBox Instance () {
		// Looked up by name on every call.
		return GameObject.Find("MessageBox").GetComponent<MessageBox>();
	}

	public static void Show ( string text, MessageBoxType type, AlertType alert ) {

		MessageBox box = Instance();
		// Callbacks from the previous box are dropped, so callers set messageOk and messageCancel
		// after Show.
		messageOk = null;
		messageCancel = null;
		messageType = type;
		box.textLabel.text = Localization.Get(text);
		box.okButton.SetActive(type == MessageBoxType.OnlyOk || type == MessageBoxType.OkCancel || type == MessageBoxType.YesNo);
		box.cancelButton.SetActive(type == MessageBoxType.OnlyCancel || type == MessageBoxType.OkCancel || type == MessageBoxType.YesNo);
		box.popup.SetActive(true);

	}

	public static void Ok () {
		Close(messageOk);
	}

	public static void Cancel () {
		Close(messageCancel);
	}

	public static void Dismiss () {
		Close(null);
	}

	public static void DismissAll () {
		Close(null);
	}

	private static void Close ( Action handler ) {

		messageOk = null;
		messageCancel = null;
		messageType = MessageBoxType.None;
		Instance().popup.SetActive(false);
		// State is cleared and the popup hidden before the handler runs, so a handler that opens
		// another box keeps it open.
		if (handler != null) handler();

	}
}
