// Replacement for the NGUI widget library: localization, the `key = value` text of the current language.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the current language, loaded from the language asset of that name.
/// </summary>
public class Localization : MonoBehaviour
{
	static Localization mInstance;

	public TextAsset[] languages;

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	/// <summary>
	/// The one in the scene, or a new one kept across level loads.
	/// </summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = (Localization)FindObjectOfType(typeof(Localization));

				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Name of the language asset in use; setting it loads that asset from languages or Resources.
	/// An unknown name changes nothing.
	/// </summary>
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			TextAsset asset = null;
			if (languages != null)
				foreach (TextAsset a in languages)
					if (a != null && a.name == value) asset = a;
			if (asset == null && !string.IsNullOrEmpty(value)) asset = Resources.Load(value) as TextAsset;
			if (asset == null) return;

			Dictionary<string, string> dict = new Dictionary<string, string>();

			foreach (string line in asset.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			}
			mDictionary = dict;
			mLanguage = value;
		}
	}

	/// <summary>
	/// The text for key, or the key itself when the language has none.
	/// </summary>
	public string Get (string key)
	{
		string val;
		return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
	}
}
