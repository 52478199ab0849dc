/*
 * Keeps one persistent component that sets up Localization from inspector lists: language assets
 * keyed by a Language value, and groups of fonts with one font per language. Awake and
 * ChangeLanguage set the current language to the asset whose key matches start_lang, and build a
 * map from each font in a group to its whole group. GetFontByFont then swaps any mapped font for
 * its group's entry for start_lang. The Instance property loads a prefab from Resources when no
 * instance has been assigned yet.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class LangData
{
    public Language lang_key;
    public TextAsset text_asset;
}

[System.Serializable]
public class Fonts
{
    public Language lang;
    public UIFont font;
}

[System.Serializable]
public class FontData
{
    public List<Fonts> fontsAtlases;
}


public class LocalizeManager : MonoBehaviour {

	public Language start_lang;
    public List<LangData> lang_data;
    public List<FontData> font_data;

    private Localization loc;
	/// <summary>
	/// Set in Awake; the static font lookup reads it directly, so GetFontByFont needs an instance
	/// to have woken first.
	/// </summary>
	private static LocalizeManager instance;
    /// <summary>
    /// Maps every font in a group to that group's list, so lookup works from any of the group's
    /// fonts, whatever language it belongs to.
    /// </summary>
    Dictionary<UIFont, List<Fonts>> fonts = new Dictionary<UIFont, List<Fonts>>();

	void Awake() {
		instance = this;

		DontDestroyOnLoad(this);
			
		loc = Localization.instance;
		loc.languages = GetLanguages();
        loc.currentLanguage = GetLanguageName();

        GenerateFontDictionary();
	}

	public void ChangeLanguage(Language lang) {

		loc = Localization.instance;

        if (loc == null)
        {
            loc = Localization.instance;
            loc.languages = GetLanguages();
            loc.currentLanguage = GetLanguageName();
        }

        // start_lang also serves as the current language: both GetLanguageName and GetFontByFont
        // read it.
        start_lang = lang;
        loc.currentLanguage = GetLanguageName();

        GenerateFontDictionary();
	}

    public static UIFont GetFontByFont(UIFont fnt)
    {
        // A font in no group is returned unchanged, and so is a grouped font whose group has no
        // entry for start_lang.
        if (!instance.fonts.ContainsKey(fnt)) return fnt;

        List<Fonts> lst = instance.fonts[fnt];

        foreach (Fonts m in lst)
        {
            if (m.lang == instance.start_lang)
            {
                return m.font;
            }
        }
        return fnt;
    }

    /// <summary>
    /// A font already mapped keeps its first group; later groups listing it again are skipped, so
    /// repeated calls add nothing new. A null list or an unassigned font is skipped.
    /// </summary>
    void GenerateFontDictionary()
    {
        try
        {
            foreach (FontData o in font_data)
            {
                if (o.fontsAtlases == null) continue;
                List<UIFont> lst = new List<UIFont>();
                foreach (Fonts m in o.fontsAtlases)
                {
                    lst.Add(m.font);
                }
                foreach (UIFont fnt in lst)
                {
                    if (fnt != null && !fonts.ContainsKey(fnt))
                    {
                        fonts.Add(fnt, o.fontsAtlases);
                    }
                }
            }
        }
        catch
        {
        }
    }

    TextAsset[] GetLanguages()
    {
        TextAsset[] a = new TextAsset[lang_data.Count];
        for (int i = 0; i < lang_data.Count; i++)
        {
            a[i] = lang_data[i].text_asset;
        }

        return a;
    }

    public string GetLanguageName()
    {
        foreach (LangData o in lang_data)
        {
            // The first matching entry wins; with no match the empty string is returned.
            if (o.lang_key == start_lang) return o.text_asset.name;
        }


        return string.Empty;
    }

	public static LocalizeManager Instance {
		get {
			if(instance == null) {
				GameObject prefab = (GameObject)Resources.Load("Localize");
				GameObject go = (GameObject)GameObject.Instantiate(prefab);
				instance = go.GetComponent<LocalizeManager>();
				go.transform.parent = null;
				go.name = "Localize_Instance";
			}
			return instance; 
		}
	}

	public static string Get(string key) {
		if(Localization.instance != null) {
			return Localization.instance.Get(key);
		}
		// Without a Localization instance the key itself is returned, so the caller shows the raw
		// key.
		return key;	
	}

	public static void InitInstance() {
		Instance.enabled = true;
	}

}
