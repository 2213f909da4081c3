// Stand-in for Prime31's old JSON decoder (and MiniJSON's): System.Text.Json parses, Convert makes Hashtable/ArrayList or Dictionary/List.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using static System.Text.Json.JsonValueKind;

namespace OldPrime31;

public static class Json {
	public static object jsonDecode(string json) => Decode(json, true);
	internal static object Decode(string json, bool old) {
		try { using var d = JsonDocument.Parse(json); return Convert(d.RootElement, old); } catch { return null; }
	}
	static object Convert(JsonElement e, bool old) {
		switch(e.ValueKind) {
			case Object: IDictionary h = old ? new Hashtable() : new Dictionary<string, object>(); foreach(var p in e.EnumerateObject()) h[p.Name] = Convert(p.Value, old); return h;
			case Array: IList l = old ? new ArrayList() : new List<object>(); foreach(var i in e.EnumerateArray()) l.Add(Convert(i, old)); return l;
			case String: return e.GetString();
			case Number: return !old && e.TryGetInt64(out long n) ? n : (object)e.GetDouble();
			case True: case False: return e.GetBoolean();
			default: return null;
		}
	}
}
