// Stand-in for MiniJSON (Facebook.MiniJSON.Json and the empty MiniJSON namespace): real JSON through System.Text.Json,
// giving what MiniJSON gives: Dictionary<string,object>, List<object>, long, double, string, bool, null.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON { class none { } }	// only imported (endlevel, findfriendfromserver): a namespace needs a type to exist

namespace Facebook.MiniJSON {
	public static class Json {
		public static object Deserialize(string json) {
			try { using (JsonDocument d = JsonDocument.Parse(json)) return Value(d.RootElement); }
			catch (JsonException) { return null; }
		}
		static object Value(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
