// The player: plays Unity's part for the game's scripts. One command a line from standard input, each followed by one frame.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player {
	static Servers servers;

	/// <summary>
	/// Starts the helper servers only with --servers and publishes their hosts in FLICKSHOOT_HOSTS
	/// before any scene loads. It then loads the scene named by the first other argument (Menu if
	/// there is none), runs one frame, and executes commands until input ends or Engine.quit is
	/// set.
	/// </summary>
	public static void Main(string[] args) {
		if (args.Contains("--servers")) {
			servers = Servers.Start();
			Environment.SetEnvironmentVariable("FLICKSHOOT_HOSTS", servers.Hosts);
		}
		Scenes.Register();
		Engine.LoadScene(args.FirstOrDefault(a => a != "--servers") ?? "Menu");
		Frames(1);
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null; ) {
			// A failing command is printed after "error: " and the loop moves on to the next line.
			try { Do(line); } catch (Exception e) { Console.WriteLine("error: " + e); }
		}
	}

	/// <summary>
	/// Splits the command into words. wait, show and server return without a frame, and every other
	/// command is followed by exactly one frame.
	/// </summary>
	public static void Do(string line) {
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		// Seconds become frames at 60 per second, truncated: wait 0.5 runs 30 frames and wait 0.01
		// runs none.
		if (w[0] == "wait") { Frames((int)(float.Parse(w[1], CultureInfo.InvariantCulture) * 60)); return; }
		if (w[0] == "show") { Show(Find(w[1]).transform, ""); return; }
		// Passes everything after the six letters of "server", then sleeps 50 ms so the servers
		// can react.
		if (w[0] == "server") { servers.Command(line.Trim().Substring(6)); System.Threading.Thread.Sleep(50); return; }
		// type keeps the rest of the line as one text, so "type Name hello world" sets "hello
		// world". An unrecognized first word is an object path, followed by a method name and its
		// arguments.
		if (w[0] == "key") Engine.Press(Enum.Parse<KeyCode>(w[1]));
		else if (w[0] == "type") Find(w[1]).GetComponent<UILabel>().text = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries)[2];
		else if (w[0] == "push") Prime31.GoogleCloudMessagingManager.Tapped(line.Trim().Substring(5));
		else if (w[0] == "tap") Tap(Find(w[1]));
		else Call(Find(w[0]), w[1], w.Skip(2).ToArray());
		Frames(1);
	}

	public static void Frames(int count) {
		for (int i = 0; i < count && !Engine.quit; i++) {
			Engine.Frame();
			// A short sleep between frames keeps the loop from spinning.
			System.Threading.Thread.Sleep(1);
		}
	}

	public static GameObject Find(string path) {
		// An exact full path wins. Otherwise the first object whose path ends in "/" plus the path
		// is used, so Ok finds MessageBox/Popup/Ok but not BackOk.
		GameObject go = Engine.objects.FirstOrDefault(o => PathOf(o.transform) == path) ?? Engine.objects.FirstOrDefault(o => PathOf(o.transform).EndsWith("/" + path));
		return go ?? throw new ArgumentException("no object " + path);
	}

	/// <summary>
	/// Joins names from the root down with slashes, as in Menu/UI/Camera.
	/// </summary>
	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	static void Call(GameObject go, string method, string[] args) {
		// Uses the first component whose type has the method, as Engine.Method finds it.
		Component target = go.GetComponents<Component>().FirstOrDefault(c => Engine.Method(c.GetType(), method) != null);
		if (target == null) throw new ArgumentException(go.name + " has no " + method);
		ParameterInfo[] ps = Engine.Method(target.GetType(), method).GetParameters();
		// Each parameter takes the word at its position. Too few words throw, and extra words are
		// ignored.
		Engine.Call(target, method, ps.Select((p, i) => Arg(p.ParameterType, args[i])).ToArray());
	}

	static object Arg(Type type, string value) {
		if (type.IsEnum) return Enum.Parse(type, value);
		if (type == typeof(GameObject) || type == typeof(UnityEngine.Object)) return Find(value);
		if (type == typeof(Transform)) return Find(value).transform;
		if (type == typeof(Collider)) return Find(value).collider;
		// Alpha defaults to 1, so 1,0,0 is opaque red.
		if (type == typeof(Color)) { float[] c = value.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray(); return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1); }
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	static void Tap(GameObject go) {
		// Prefers a camera that is the object's root or a direct child of it, so UI objects are
		// projected through their own camera. Otherwise it takes the first camera.
		Camera cam = Camera.allCameras.FirstOrDefault(c => c.transform.parent == go.transform.root || c.transform == go.transform.root) ?? Camera.allCameras.First();
		Engine.Click(cam.WorldToScreenPoint(go.transform.position));
	}

	/// <summary>
	/// Prints the tree two spaces per level with what a script can check: inactive state, non-zero
	/// local position, label text, sprite fill and color, and texture name.
	/// </summary>
	static void Show(Transform t, string indent) {
		GameObject go = t.gameObject;
		string what = (go.activeSelf ? "" : " [inactive]") + (t.localPosition == Vector3.zero ? "" : " at " + t.localPosition);
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) what += " label \"" + label.text + "\"";
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null) what += " fill " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + " " + sprite.color;
		// Uses a UITexture's texture first, otherwise the renderer material's texture.
		Texture tex = go.GetComponent<UITexture>()?.mainTexture ?? go.renderer?.material.mainTexture;
		if (tex != null) what += " texture " + tex.name;
		Console.WriteLine(indent + go.name + what);
		foreach (Transform child in t) Show(child, indent + "  ");
	}
}
