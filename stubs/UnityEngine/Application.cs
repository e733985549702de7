// Stand-in for UnityEngine (Unity 4 engine API): Application, Resources and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class Application {
		public static string loadedLevelName => Host.levelName;
		public static void LoadLevel(string name) => Host.LoadLevel(name);
		/// <summary>
		/// Only prints and records the link, where Unity opens it in a browser.
		/// </summary>
		public static void OpenURL(string url) { Host.LastUrl = url; Host.Output.WriteLine("[url] " + url); }
		public static void Quit() => Host.QuitRequested = true;
		/// <summary>
		/// Always Android in this stub, whatever machine runs it, while Unity reports the platform
		/// it is actually running on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static SystemLanguage systemLanguage => Host.Language;
	}

	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew,
		Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hugarian = Hungarian
	}

	public sealed class TextAsset : Object {
		byte[] data;
		public TextAsset(byte[] data) { this.data = data; }
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
		public override string ToString() => text;
	}

	// Prefabs registered by Host.Prefab, else files from the Resources folder beside the program.
	public static class Resources {
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] exts = { ".txt", ".xml", ".json", ".bytes" };
		internal static void Clear() => cache.Clear();
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type) {
			if (Host.prefabs.TryGetValue(path, out var p) && !p.destroyed && type.IsInstanceOfType(p)) return p;
			// Unless a prefab is registered under the path, only text assets load here and other
			// types give null, while Unity loads any asset type from Resources.
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			if (cache.TryGetValue(path, out var o)) return o;
			foreach (var e in exts) {
				var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + e);
				if (File.Exists(f)) return cache[path] = new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}
}
