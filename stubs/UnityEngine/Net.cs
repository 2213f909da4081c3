// Stand-in for Unity 4's WWW, WWWForm, PlayerPrefs, Resources and Application: real HTTP through the FLICKSHOOT_HOSTS map, prefs kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public class WWW {
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		static readonly List<Task> pending = new List<Task>();
		readonly Task task;
		public readonly string url;
		public string error, text = "";
		public byte[] bytes = new byte[0];

		public WWW(string url, WWWForm form = null) {
			this.url = url;
			task = Fetch(url, form);
			lock (pending) pending.Add(task);
		}

		async Task Fetch(string url, WWWForm form) {
			try {
				UriBuilder uri = new UriBuilder(url);
				string[] mapped = Engine.Map(uri.Host + ":" + uri.Port).Split(':');
				uri.Host = mapped[0];
				uri.Port = int.Parse(mapped[1]);
				HttpResponseMessage reply = form == null ? await http.GetAsync(uri.Uri) : await http.PostAsync(uri.Uri, new FormUrlEncodedContent(form.fields));
				bytes = await reply.Content.ReadAsByteArrayAsync();
				text = System.Text.Encoding.UTF8.GetString(bytes);
				if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
			} catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public Texture2D texture {
			get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); t.name = url.Split('/').Last(); return t; }
		}

		internal static void WaitPending() {
			Task[] all;
			lock (pending) { all = pending.ToArray(); pending.Clear(); }
			Task.WaitAll(all, TimeSpan.FromSeconds(6));
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		static Dictionary<string, string> Prefs() {
			string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (prefs == null || loadedFrom != file) {
				loadedFrom = file;
				prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			}
			return prefs;
		}

		static void Set(string key, string value) {
			// Tabs and newlines in values become spaces so the tab-separated file stays parseable;
			// Unity stores strings unchanged.
			Prefs()[key] = value.Replace('\t', ' ').Replace('\n', ' ');
			File.WriteAllLines(loadedFrom, prefs.Select(p => p.Key + "\t" + p.Value));
		}

		static string Get(string key) { return Prefs().TryGetValue(key, out string v) ? v : null; }
		public static int GetInt(string key, int fallback = 0) { return int.TryParse(Get(key), out int v) ? v : fallback; }
		public static float GetFloat(string key, float fallback = 0) { return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : fallback; }
		public static string GetString(string key, string fallback = "") { return Get(key) ?? fallback; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Get(key) != null; }
		public static void DeleteAll() { Prefs().Clear(); File.Delete(loadedFrom); }
		/// <summary>
		/// Does nothing, since each Set already rewrites the file; Unity's Save writes modified
		/// preferences to disk.
		/// </summary>
		public static void Save() { }
	}

	public static class Resources {
		public static Object Load(string path) {
			if (Engine.prefabs.TryGetValue(path, out Func<GameObject> build)) {
				GameObject prefab = new GameObject(path) { prefab = build };
				Engine.objects.Remove(prefab);
				return prefab;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".txt")) return new TextAsset { name = path, text = File.ReadAllText(file + ".txt") };
			if (File.Exists(file + ".png")) { Texture2D t = new Texture2D(2, 2) { name = path }; t.LoadImage(File.ReadAllBytes(file + ".png")); return t; }
			return null;
		}
	}

	public static class Application {
		/// <summary>
		/// Fixed to Android and English here; Unity reports the running platform and the device
		/// language.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate, loadedLevel;
		public static string loadedLevelName;
		public static string persistentDataPath {
			get { return Directory.CreateDirectory(Engine.Setting("FLICKSHOOT_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".flickshoot")).FullName; }
		}
		/// <summary>
		/// OpenURL only prints the address; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Say("OpenURL " + url); }
		public static void Quit() { Engine.quit = true; Engine.Say("Application Quit"); }
		public static void LoadLevel(string name) { Engine.RequestScene(name, null); }
		public static void LoadLevel(int index) { LoadLevel(Engine.scenes.Keys.ElementAt(index)); }
		public static AsyncOperation LoadLevelAsync(string name) { AsyncOperation op = new AsyncOperation(); Engine.RequestScene(name, op); return op; }
	}
}
