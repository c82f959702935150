// Replaces NGUI's Localization: a CSV of keys by language ("KEY,<lang>,<lang>..."), Get falling back to the key, language kept in PlayerPrefs "Language"; loads the TextAsset "Localization" from Resources when nothing else was loaded.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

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
		set
		{
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
		}
	}

	public static bool LoadCSV(byte[] bytes, bool merge)
	{
		List<List<string>> rows = ParseCSV(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
		if (rows.Count == 0 || rows[0].Count < 2) return false;
		mLoaded = true;
		List<string> header = rows[0];
		if (!merge) { mLanguages.Clear(); mDictionary.Clear(); }
		int[] column = new int[header.Count];
		for (int c = 1; c < header.Count; ++c)
		{
			string lang = header[c].Trim();
			column[c] = mLanguages.IndexOf(lang);
			if (column[c] < 0) { mLanguages.Add(lang); column[c] = mLanguages.Count - 1; }
		}
		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			string[] values;
			if (!mDictionary.TryGetValue(row[0], out values) || values.Length < mLanguages.Count)
			{
				string[] grown = new string[mLanguages.Count];
				if (values != null) values.CopyTo(grown, 0);
				mDictionary[row[0]] = values = grown;
			}
			for (int c = 1; c < header.Count && c < row.Count; ++c) values[column[c]] = row[c];
		}
		return true;
	}

	public static string Get(string key)
	{
		if (key == null) return null;
		EnsureLoaded();
		string[] values;
		if (!mDictionary.TryGetValue(key, out values)) return key;
		int i = mLanguages.IndexOf(language);
		if (i < 0) i = 0;
		string v = i < values.Length ? values[i] : null;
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
