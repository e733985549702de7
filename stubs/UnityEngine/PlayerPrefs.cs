// Stand-in for UnityEngine (Unity 4 engine API): PlayerPrefs persisted to the text file Host.PrefsPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	// File format: one key a line, "<type>\t<key>\t<value>" with type i/f/s and \\ \t \n escaped.
	public static class PlayerPrefs {
		static Dictionary<string, object> data;
		static bool dirty;
		static Dictionary<string, object> D { get { if (data == null) Reload(); return data; } }

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static void DeleteKey(string key) { if (D.Remove(key)) Changed(); }

		/// <summary>
		/// Unlike Unity, which writes prefs to disk only on quit or on PlayerPrefs.Save, every
		/// change in this stub is written to the file soon after it is made.
		/// </summary>
		static void Set(string key, object v) { D[key] = v; Changed(); }
		// Written at once outside a frame, at the end of the frame inside one.
		static void Changed() { dirty = true; if (!Host.inFrame) Flush(); }

		internal static void Flush() {
			if (!dirty || data == null) return;
			dirty = false;
			var sb = new StringBuilder();
			foreach (var kv in data) {
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Esc(kv.Key)).Append('\t').Append(Esc(v)).Append('\n');
			}
			try {
				var dir = Path.GetDirectoryName(Path.GetFullPath(Host.PrefsPath));
				if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
				File.WriteAllText(Host.PrefsPath, sb.ToString());
			} catch (Exception e) { Host.Output.WriteLine("[error] PlayerPrefs: " + e.Message); }
		}
		internal static void Reload() {
			data = new Dictionary<string, object>(); dirty = false;
			if (!File.Exists(Host.PrefsPath)) return;
			foreach (var line in File.ReadAllLines(Host.PrefsPath)) {
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Unesc(p[1]), v = Unesc(p[2]);
				if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) data[k] = i;
				else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) data[k] = f;
				else if (p[0] == "s") data[k] = v;
			}
		}
		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unesc(string s) {
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
