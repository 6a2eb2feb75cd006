using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The game's language and its strings. The strings come from Resources/Localization/Strings.xml:
/// &lt;Strings&gt;&lt;String key="KEY"&gt;&lt;en&gt;text&lt;/en&gt;&lt;fr&gt;texte&lt;/fr&gt;&lt;/String&gt;...&lt;/Strings&gt;.
/// Languages are codes such as "en", "fr" or "fr_CA"; a string missing in the language is taken from its
/// base language, then from English. The language chosen is saved and comes back with InitWithSavedLanguage.
/// </summary>
public class LocalizationManager : Singleton<LocalizationManager>
{
    private const string STRINGS_PATH = "Localization/Strings";
    private const string STRING_TAG = "String";
    private const string KEY_ATTRIBUTE = "key";
    private const string LANGUAGE_SAVE_KEY = "Language";
    private const string FALLBACK_LANGUAGE = "en";

    private static readonly Dictionary<SystemLanguage, string> SYSTEM_LANGUAGE_CODES = new Dictionary<SystemLanguage, string>()
    {
        { SystemLanguage.English, "en" },
        { SystemLanguage.French, "fr" },
    };

    private string m_Language = FALLBACK_LANGUAGE;
    private bool m_UseCustomLocale;
    private Dictionary<string, Dictionary<string, string>> m_Strings;

    //----------------------------------------------------------------------------------

    /// <summary>
    /// The current language; setting it saves it.
    /// </summary>
    public string Language
    {
        get { return m_Language; }
        set
        {
            m_Language = value;
            SaveManager.Instance.Save(LANGUAGE_SAVE_KEY, value);
        }
    }

    /// <summary>
    /// The language without its region ("fr" for "fr_CA").
    /// </summary>
    public string BaseLanguage
    {
        get
        {
            int separator = m_Language.IndexOfAny(new char[] { '_', '-' });
            return separator < 0 ? m_Language : m_Language.Substring(0, separator);
        }
    }

    public string BaseLanguageFallback
    {
        get { return FALLBACK_LANGUAGE; }
    }

    /// <summary>
    /// Whether the language the player chose (saved) is used rather than the device's.
    /// </summary>
    public bool UseCustomLocale
    {
        get { return m_UseCustomLocale; }
        set { m_UseCustomLocale = value; }
    }

    //----------------------------------------------------------------------------------

    /// <summary>
    /// Takes the saved language when custom locales are used and one was saved; otherwise the device's.
    /// </summary>
    public void InitWithSavedLanguage()
    {
        string deviceLanguage;
        if (!SYSTEM_LANGUAGE_CODES.TryGetValue(Application.systemLanguage, out deviceLanguage))
        {
            deviceLanguage = FALLBACK_LANGUAGE;
        }

        m_Language = m_UseCustomLocale ? SaveManager.Instance.Load(LANGUAGE_SAVE_KEY, deviceLanguage) : deviceLanguage;
    }

    /// <summary>
    /// The key's text in the current language (or its base language, or English); the key itself when it has none.
    /// </summary>
    public string GetLocalizedString(string key)
    {
        Dictionary<string, string> texts;
        if (!Strings.TryGetValue(key, out texts))
        {
            return key;
        }

        string text;
        if (texts.TryGetValue(m_Language, out text) || texts.TryGetValue(BaseLanguage, out text) || texts.TryGetValue(FALLBACK_LANGUAGE, out text))
        {
            return text;
        }
        return key;
    }

    private Dictionary<string, Dictionary<string, string>> Strings
    {
        get
        {
            if (m_Strings == null)
            {
                m_Strings = new Dictionary<string, Dictionary<string, string>>();

                TextAsset file = Resources.Load<TextAsset>(STRINGS_PATH);
                foreach (XElement element in XDocument.Parse(file.text).Root.Elements(STRING_TAG))
                {
                    Dictionary<string, string> texts = new Dictionary<string, string>();
                    foreach (XElement translation in element.Elements())
                    {
                        texts[translation.Name.LocalName] = translation.Value;
                    }
                    m_Strings[(string)element.Attribute(KEY_ATTRIBUTE)] = texts;
                }
            }
            return m_Strings;
        }
    }
}
