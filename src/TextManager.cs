using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localised texts by text id. Each language's texts ship as Resources/Texts/texts_&lt;lang&gt;.txt,
/// one "TID_X=text" per line ('#' starts a comment line, "\n" in a text is a line break, "{0}",
/// "{1}"... mark arguments). A language without its own file uses the English one. An unknown id
/// is given back as it is.
/// </summary>
public class TextManager
{
	public enum LANGUAGE : byte { EN, ZH }

	const string TEXTS_PATH = "Texts/texts_";

	static LANGUAGE _CurrentLanguage = LANGUAGE.EN;
	static TextManager _Instance;

	Dictionary<string, string> _Texts;
	Dictionary<LANGUAGE, Dictionary<string, string>> _Fallbacks = new Dictionary<LANGUAGE, Dictionary<string, string>>();
	LANGUAGE _LoadedLanguage;

	/// <summary>
	/// Created on first use; it reloads its texts when the current language has changed since.
	/// </summary>
	public static TextManager Instance
	{
		get
		{
			if (_Instance == null || _Instance._LoadedLanguage != _CurrentLanguage)
				_Instance = new TextManager(_CurrentLanguage);
			return _Instance;
		}
	}

	public static LANGUAGE CURRENT_LANGUAGE
	{
		get { return _CurrentLanguage; }
	}

	/// <summary>
	/// Steps past either end wrap around, so the cheat tool's prev/next cycle through the languages.
	/// </summary>
	public static void setCurrentLanguageIndex(int index)
	{
		int count = System.Enum.GetValues(typeof(LANGUAGE)).Length;
		_CurrentLanguage = (LANGUAGE)(((index % count) + count) % count);
	}

	TextManager(LANGUAGE language)
	{
		_LoadedLanguage = language;
		_Texts = load(language);
	}

	public string getText(string tid)
	{
		string text;
		if (tid != null && _Texts.TryGetValue(tid, out text))
			return text;
		return tid;
	}

	/// <summary>
	/// Puts args[i] in place of each "{i}" of the text.
	/// </summary>
	public string getText(string tid, string[] args)
	{
		string text = getText(tid);
		if (text != null && args != null)
		{
			for (int i = 0; i < args.Length; i++)
				text = text.Replace("{" + i + "}", args[i]);
		}
		return text;
	}

	/// <summary>
	/// With useFallback, an id the current language lacks is looked up in fallbackLanguage (English
	/// by default) before the id itself is given back.
	/// </summary>
	public string getText(string tid, bool useFallback, int fallbackLanguage = 0)
	{
		string text;
		if (tid != null && _Texts.TryGetValue(tid, out text))
			return text;
		if (useFallback && tid != null)
		{
			LANGUAGE lang = (LANGUAGE)fallbackLanguage;
			Dictionary<string, string> texts;
			if (!_Fallbacks.TryGetValue(lang, out texts))
				_Fallbacks[lang] = texts = load(lang);
			if (texts.TryGetValue(tid, out text))
				return text;
		}
		return tid;
	}

	static Dictionary<string, string> load(LANGUAGE language)
	{
		TextAsset asset = Resources.Load<TextAsset>(TEXTS_PATH + language.ToString().ToLower());
		if (asset == null && language != LANGUAGE.EN)
			asset = Resources.Load<TextAsset>(TEXTS_PATH + LANGUAGE.EN.ToString().ToLower());

		Dictionary<string, string> texts = new Dictionary<string, string>();
		if (asset == null)
		{
			Debug.LogError("TextManager: no texts for " + language);
			return texts;
		}
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int eq = line.IndexOf('=');
			if (line.StartsWith("#") || eq <= 0)
				continue;
			texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
		}
		return texts;
	}
}
