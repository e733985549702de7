/*
 * Parses the tab-separated strings asset on the first get: its first line lists the column
 * languages, each later line is a key then its texts, and an unknown key is returned unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public static class loc {

	public static SystemLanguage default_language = Application.systemLanguage;
	static string[] langs;
	static Dictionary<string, string[]> strings;

	// текст ключа на текущем языке, из Resources/strings (ключ, затем колонки языков)
	public static string get(string key){
		if (strings == null) {
			strings = new Dictionary<string, string[]>();
			foreach (string line in Resources.Load<TextAsset>("strings").text.Split('\n')) {
				string[] cells = line.TrimEnd('\r').Split('\t');
				if (langs == null) langs = cells; else strings[cells[0]] = cells;
			}
		}
		string[] s;
		if (!strings.TryGetValue(key, out s)) return key;
		int i = System.Array.IndexOf(langs, default_language.ToString());
		// A language that is not found (-1) or matches the key column (0) falls back to column 2.
		return s[i > 0 ? i : 2];
	}
}
