/*
 * Links the multiplayer server and the menu. Connect opens a Connection and logs in, and each
 * sender method writes one text command. Every frame, Update reads all waiting server lines and
 * hands them to MenuScript or rebuilds the room list. The object survives scene loads, so
 * GameScript.Awake can find it by name.
 */
using UnityEngine;

public class MultiPlayer : MonoBehaviour {

	public MenuScript menuScript;
	public MultiPlayerMenu multiMenu;
	public GameObject roomPanel, roomItem, friendPanel, friendItem;
	public bool roomsListed, friendsListed;
	public Connection Connection;

	private bool connected;

	private void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	public bool Connect () {
		Connection = new Connection();
		connected = Connection.Connect("mp.flickshoot.example:9933");
		// The login is sent only when the connection succeeded, and the same result is returned.
		if (connected) Connection.Send("login 100 " + Setting.playerName);
		return connected;
	}

	public void Disconnect () {
		connected = false;
		if (Connection != null) Connection.Disconnect();
	}

	public void SetName ( string name ) {
		Connection.Send("name " + name);
	}

	public void GetRoomList () {
		Connection.Send("rooms");
	}

	public void EnterTournament ( int level ) {
		Connection.Send("tour " + level);
	}

	public void ExitTournament () {
		Connection.Send("untour");
	}

	public void Escape () {
		Connection.Send("escape");
	}

	private void Update () {

		if (Connection == null) return;
		// Drains every waiting line each frame. arg is the text after the first space, so "rooms
		// a;b" lists rooms a and b, and a line without a space gives an empty arg.
		for (string line = Connection.Receive(); line != null; line = Connection.Receive()) {
			string arg = line.Contains(" ") ? line.Substring(line.IndexOf(' ') + 1) : string.Empty;
			if (line == "ok") menuScript.Login();
			else if (line == "update") menuScript.MPUpdate();
			else if (line.StartsWith("error")) menuScript.MPError(arg);
			else if (line.StartsWith("message")) menuScript.ServerMessage(arg);
			else if (line.StartsWith("rooms")) ListRooms(arg.Split(';'));
			else Debug.Log("MultiPlayer: " + line);
		}
		// A dropped connection is reported once, because connected is cleared before ConError.
		if (connected && !Connection.isConnected()) {
			connected = false;
			menuScript.ConError();
		}

	}

	private void ListRooms ( string[] names ) {

		// Clears the old entries, then clones the inactive template for each name and activates
		// the copy.
		foreach (Transform old in roomPanel.transform) Destroy(old.gameObject);
		foreach (string room in names) {
			GameObject item = Instantiate(roomItem) as GameObject;
			item.transform.parent = roomPanel.transform;
			item.transform.Find("Label").GetComponent<UILabel>().text = room;
			item.SetActive(true);
		}
		roomPanel.GetComponent<UIGrid>().Reposition();
		roomsListed = true;

	}
}
