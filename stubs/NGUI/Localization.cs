// Replaces NGUI's Localization: a CSV of keys by language ("KEY,<lang>,<lang>..."), Get falling back to the key, language kept in PlayerPrefs "Language"; loads the TextAsset "Localization" from Resources when nothing else was loaded.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Loads, only once, a CSV whose header names the languages, then answers Get from the current
/// language's column, else from the first column, else with the key.
/// </summary>
public static class Localization
{
	static readonly List<string> mLanguages = new List<string>();
	static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static bool mLoaded;
	static string mLanguage;

	static void EnsureLoaded()
	{
		if (mLoaded) return;
		mLoaded = true;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset != null) LoadCSV(asset.bytes, false);
	}

	public static string language
	{
		get
		{
			EnsureLoaded();
			if (string.IsNullOrEmpty(mLanguage))
				mLanguage = PlayerPrefs.GetString("Language", mLanguages.Count > 0 ? mLanguages[0] : "");
			return mLanguage;
		}
		// Only stores the value, unlike NGUI, whose setter also tells localized widgets to refresh
		// their text.
		set
		{
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
		}
	}

	// Replaces what was loaded (its one caller passes merge = false; merging is not done).
	public static bool LoadCSV(byte[] bytes, bool merge)
	{
		List<List<string>> rows = ParseCSV(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
		if (rows.Count == 0 || rows[0].Count < 2) return false;
		mLoaded = true;
		mLanguages.Clear();
		mDictionary.Clear();
		for (int c = 1; c < rows[0].Count; ++c) mLanguages.Add(rows[0][c].Trim());
		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			string[] values;
			if (!mDictionary.TryGetValue(row[0], out values)) mDictionary[row[0]] = values = new string[mLanguages.Count];
			for (int c = 1; c <= mLanguages.Count && c < row.Count; ++c) values[c - 1] = row[c];
		}
		return true;
	}

	public static string Get(string key)
	{
		if (key == null) return null;
		EnsureLoaded();
		string[] values;
		if (!mDictionary.TryGetValue(key, out values)) return key;
		string v = values[Mathf.Max(0, mLanguages.IndexOf(language))];
		return string.IsNullOrEmpty(v) ? key : v;
	}

	// RFC 4180 fields: quotes, doubled quotes, separators and line breaks inside quotes.
	static List<List<string>> ParseCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch != '"') field.Append(ch);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (ch == '"') { quoted = true; any = true; }
			else if (ch == ',') { row.Add(field.ToString()); field.Length = 0; any = true; }
			else if (ch == '\r' || ch == '\n')
			{
				if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
				row = new List<string>(); field.Length = 0; any = false;
			}
			else field.Append(ch);
		}
		if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}
}
