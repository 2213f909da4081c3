// Stand-in for the Unity 4 engine's runtime: the frame loop, scenes, Awake/OnEnable/Start/Update, coroutines, Invoke and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		public static bool quit, building;
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static bool mouseDown;
		internal static Vector3 mousePosition;
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Invoked> invokes = new List<Invoked>();
		static List<Action> later = new List<Action>();
		static string nextScene;
		internal static AsyncOperation loading;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Later(Action a) { lock (later) later.Add(a); }
		public static void Say(string line) { Console.WriteLine("[" + line.Split(' ')[0] + "] " + line.Substring(line.IndexOf(' ') + 1)); }
		public static string Setting(string name) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }

		public static string Map(string hostPort) {
			string host = hostPort.Split(':')[0];
			foreach (string pair in (Setting("FLICKSHOOT_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)) {
				string[] kv = pair.Split('=');
				if (kv[0].Trim() == host) return kv[1].Trim();
			}
			return hostPort;
		}

		public static void Press(KeyCode key) { keysUp.Add(key); }
		public static void Click(Vector3 screenPos) { mouseDown = true; mousePosition = screenPos; }

		public static void LoadScene(string name) {
			foreach (GameObject go in objects.Where(o => !o.keep && o.transform.parent == null).ToList()) Object.Destroy(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = scenes.Keys.ToList().IndexOf(name);
			building = true;
			List<GameObject> before = objects.ToList();
			scenes[name]();
			building = false;
			foreach (GameObject go in objects.Except(before).Where(o => o.transform.parent == null).ToList()) Wake(go);
		}

		internal static void RequestScene(string name, AsyncOperation op) { nextScene = name; loading = op; }

		public static void Frame() {
			// Each Frame advances time by a fixed 1/60 s scaled by timeScale, whatever the wall
			// time; Unity measures the real frame duration.
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += 1 / 60f;
			List<Action> now;
			lock (later) { now = later; later = new List<Action>(); }
			foreach (Action a in now) a();
			WWW.WaitPending();
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour mb in live.Where(b => !b.started)) { mb.started = true; Call(mb, "Start"); }
			// FixedUpdate runs exactly once per Frame here; Unity calls it zero or more times per
			// frame on its own fixed timestep.
			foreach (MonoBehaviour mb in live) if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "FixedUpdate");
			foreach (MonoBehaviour mb in live) if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update");
			foreach (Routine r in routines.ToList()) if (routines.Contains(r) && r.Ready()) r.Step();
			foreach (Invoked i in invokes.ToList()) {
				if (!invokes.Contains(i) || Time.time < i.time) continue;
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				Call(i.owner, i.method);
			}
			keysUp.Clear();
			mouseDown = false;
			if (loading != null && nextScene != null) {
				loading.progress = Math.Min(0.9f, loading.progress + 0.1f);
				if (loading.progress >= 0.9f) { LoadScene(nextScene); loading.progress = 1; loading.isDone = true; loading = null; nextScene = null; }
			} else if (nextScene != null) { string s = nextScene; nextScene = null; LoadScene(s); }
		}

		static List<MonoBehaviour> Behaviours() {
			return objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();
		}

		internal static void Wake(GameObject go) {
			if (building || !go.activeInHierarchy) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) {
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
				if (mb.enabled) Call(mb, "OnEnable");
			}
			foreach (Transform t in go.transform.children.ToList()) Wake(t.gameObject);
		}

		internal static void Sleep(GameObject go) {
			foreach (Transform t in go.transform.children.ToList()) if (t.gameObject.activeSelf) Sleep(t.gameObject);
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) {
				if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
				routines.RemoveAll(r => r.owner == mb);
			}
		}

		public static MethodInfo Method(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
			return methods[(type, name)] = found;
		}

		public static object Call(object target, string name, params object[] args) {
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return null;
			object result;
			try { result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException x) { Console.WriteLine(x.InnerException); return null; }
			if (result is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			return result;
		}
	}

	internal class Routine : Coroutine {
		public MonoBehaviour owner;
		public string name;
		public IEnumerator body;
		public object wait;
		public float until;
		public bool done;

		public bool Ready() {
			if (wait is WaitForSeconds) return Time.time >= until;
			if (wait is WWW w) return w.isDone;
			if (wait is AsyncOperation op) return op.isDone;
			if (wait is Routine r) return r.done;
			// Null, WaitForEndOfFrame and any other yielded value are ready at the next routine
			// pass, which for a coroutine begun in Start or Update is the same Frame; Unity
			// resumes null on the next frame and WaitForEndOfFrame at the end of the current one.
			return true;
		}

		public void Step() {
			if (!body.MoveNext()) { done = true; Engine.routines.Remove(this); return; }
			wait = body.Current;
			if (wait is WaitForSeconds s) until = Time.time + s.seconds;
		}
	}

	internal class Invoked {
		public MonoBehaviour owner;
		public string method;
		public float time, repeat;
	}
}
