// Stand-in for MiniJSON: System.Text.Json through OldPrime31.cs, to Dictionary/List with long and double.
namespace MiniJSON;

public static class Json {
	public static object Deserialize(string json) => OldPrime31.Json.Decode(json, false);
}
