// Stand-in for the game's servers: game API (userNew.php, push.php), ad gate (ad_gate.php, click.php, images) and multiplayer server.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public class Servers {
	public int HttpPort, MpPort, Version = 100;
	public string Hosts, RefuseLogin, Key = "YOUR_SECURE_KEY";
	public ConcurrentDictionary<string, int> Clicks = new();
	public ConcurrentDictionary<string, string> Tokens = new(), Players = new();
	ConcurrentDictionary<string, string[]> info = new();
	ConcurrentDictionary<string, TcpClient> online = new();
	ConcurrentDictionary<TcpClient, StreamWriter> clients = new();
	HttpListener http = new();
	TcpListener mp;
	JsonNode set;
	public JsonNode Ads;
	static string dir = AppContext.BaseDirectory;
	static UTF8Encoding utf8 = new(false);
	int next;

	public static Servers Start(int httpPort = 0, int mpPort = 0) {
		var s = new Servers { set = Load("settings.json"), Ads = Load("ads.json") };
		s.Version = (int)s.set["version"];
		s.mp = new TcpListener(IPAddress.Loopback, mpPort);
		s.mp.Start();
		s.MpPort = ((IPEndPoint)s.mp.LocalEndpoint).Port;
		if (httpPort == 0) {
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			httpPort = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
		}
		s.HttpPort = httpPort;
		s.http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
		s.http.Start();
		string h = "=127.0.0.1:" + httpPort;
		s.Hosts = "api.flickshoot.example" + h + ",ads.example" + h + ",mp.flickshoot.example=127.0.0.1:" + s.MpPort;
		Run(s.ServeHttp);
		Run(s.ServeMp);
		return s;
	}

	static JsonNode Load(string f) => JsonNode.Parse(File.ReadAllText(Path.Combine(dir, f)));
	static void Run(ThreadStart f) => new Thread(f) { IsBackground = true }.Start();
	static string Json(object o) => JsonSerializer.Serialize(o).Replace("|", "\\u007C");

	public void Stop() {
		http.Close();
		mp.Stop();
		foreach (var t in clients.Keys) t.Close();
	}

	void ServeHttp() {
		while (true) {
			HttpListenerContext c;
			try { c = http.GetContext(); } catch (Exception) { return; }
			try { Handle(c); } catch (Exception e) { try { Reply(c, e.Message, 500); } catch (Exception) { } }
		}
	}

	void Reply(HttpListenerContext c, object body, int code = 200) {
		byte[] b = body as byte[] ?? utf8.GetBytes((string)body);
		c.Response.StatusCode = code;
		c.Response.ContentType = body is byte[] ? "image/png" : "text/plain; charset=utf-8";
		c.Response.ContentLength64 = b.Length;
		c.Response.OutputStream.Write(b);
		c.Response.Close();
	}

	void Handle(HttpListenerContext c) {
		var q = c.Request.QueryString;
		string path = c.Request.Url.AbsolutePath, r = c.Request.HttpMethod + " " + path;
		NameValueCollection f = c.Request.HttpMethod == "POST" ? HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd()) : q;
		if (r == "POST /userNew.php") Reply(c, User(f));
		else if (r == "POST /push.php") { Tokens[f["player_id"] ?? ""] = f["token"] ?? ""; Reply(c, "ok"); }
		else if (r == "GET /ad_gate.php") Reply(c, Ads["bundles"].AsArray().Any(b => (string)b == q["bundle"])
			? new JsonObject { ["status"] = true, ["camp_seq"] = Ads["camp_seq"].DeepClone(), ["data"] = Ads["data"].DeepClone() }.ToJsonString()
			: "{\"status\":false}");
		else if (r == "GET /click.php") { Clicks.AddOrUpdate(q["id"] ?? "", 1, (k, n) => n + 1); Reply(c, "ok"); }
		else {
			string file = Path.Combine(dir, "images", Path.GetFileName(path));
			if (r.StartsWith("GET /images/") && File.Exists(file)) Reply(c, File.ReadAllBytes(file));
			else Reply(c, "not found", 404);
		}
	}

	string User(NameValueCollection f) {
		string id = f["player_id"] ?? "", cmd = f["cmd"];
		if (f["secure_code"] != Convert.ToHexStringLower(MD5.HashData(utf8.GetBytes(Key + id)))) return "{\"error\":\"wrong secure code\"}||";
		if (cmd == "reset") {
			Players.TryRemove(id, out _);
			Tokens.TryRemove(id, out _);
			info.TryRemove(id, out _);
			id = "";
		}
		else if (cmd != "info") return "{\"error\":\"unknown cmd\"}||";
		lock (info) {
			if (id == "") do id = "p" + ++next; while (info.ContainsKey(id));
			var u = info.GetOrAdd(id, k => new[] { "", "0", "" });
			string today = DateTime.Today.ToString("yyyy-MM-dd"), daily = u[2] == today ? "0" : "1";
			u[0] = f["avatar_url"] ?? u[0];
			u[1] = f["level"] ?? u[1];
			u[2] = today;
			string name = Players[id] = f["name"] ?? Players.GetValueOrDefault(id, "");
			bool old = int.TryParse(f["version"], out int v) && v < Version;
			return Json(new { playerId = id, facebook_id = "", name, avatar_url = u[0], country = "GB", daily, free = daily == "1" ? (string)set["free"] : "0" })
				+ "|" + Json(new { update = old ? "true" : "false", message = "A new version is out. Update now?" }) + "|" + set["ad"].ToJsonString();
		}
	}

	void ServeMp() {
		while (true) {
			TcpClient t;
			try { t = mp.AcceptTcpClient(); } catch (Exception) { return; }
			Run(() => Talk(t));
		}
	}

	void Say(TcpClient t, string line) {
		if (clients.TryGetValue(t, out var w)) lock (w) try { w.WriteLine(line); } catch (Exception) { }
	}

	void Talk(TcpClient t) {
		string me = null;
		try {
			clients[t] = new StreamWriter(t.GetStream(), utf8) { NewLine = "\n", AutoFlush = true };
			var r = new StreamReader(t.GetStream(), utf8);
			for (string l; (l = r.ReadLine()) != null; ) {
				string[] a = l.Trim().Split(' ', 2), b;
				string arg = a.Length > 1 ? a[1].Trim() : "", ans = null;
				if (a[0] == "") continue;
				if (a[0] == "login") {
					b = arg.Split(' ', 2);
					if (!int.TryParse(b[0], out int v) || v < Version) ans = "update";
					else if (RefuseLogin != null) ans = "error " + RefuseLogin;
					else {
						if (me != null) online.TryRemove(new KeyValuePair<string, TcpClient>(me, t));
						online[me = b.Length > 1 ? b[1] : "Player"] = t;
						ans = "ok";
					}
				}
				else if (a[0] == "name") {
					if (me != null && arg != "" && online.TryRemove(new KeyValuePair<string, TcpClient>(me, t))) online[me = arg] = t;
				}
				else if (me == null) ans = "error not logged in";
				else ans = a[0] switch {
					"rooms" => "rooms " + string.Join(";", new[] { "Arena", "Stadium", "Street" }.Select(n => n + " (" + online.Count + ")")),
					"tour" => "tour ok " + arg,
					"untour" => "tour left",
					"escape" => "escaped",
					_ => "error unknown command " + a[0]
				};
				if (ans != null) Say(t, ans);
			}
		}
		catch (Exception) { }
		if (me != null) online.TryRemove(new KeyValuePair<string, TcpClient>(me, t));
		clients.TryRemove(t, out _);
		t.Close();
	}

	public void Message(string player, string text) {
		if (online.TryGetValue(player, out var t)) Say(t, "message " + text);
	}

	public void Close(string player) {
		if (!online.TryGetValue(player, out var t)) return;
		try { t.Client.Shutdown(SocketShutdown.Both); } catch (Exception) { }
		t.Close();
	}

	public void Command(string line) {
		string[] a = line.Trim().Split(' ', 3);
		string rest = line.Trim().Substring(a[0].Length).Trim();
		if (a[0] == "message" && a.Length == 3) Message(a[1], a[2]);
		else if (a[0] == "close" && a.Length == 2) Close(a[1]);
		else if (a[0] == "version" && int.TryParse(rest, out int v)) Version = v;
		else if (a[0] == "refuse") RefuseLogin = rest == "" ? null : rest;
		else if (a[0] != "") Console.WriteLine("commands: message <player> <text>, close <player>, version <n>, refuse [text]");
	}

	static void Main(string[] args) {
		var s = Start(args.Length > 0 ? int.Parse(args[0]) : 8080, args.Length > 1 ? int.Parse(args[1]) : 9933);
		Console.WriteLine("FLICKSHOOT_HOSTS=" + s.Hosts);
		for (string l; (l = Console.ReadLine()) != null; ) s.Command(l);
		s.Stop();
	}
}
