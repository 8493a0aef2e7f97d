using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Translated texts by key, for the current language. Loaded from Resources/LocalizationManager on
/// first use, which lists the languages; the first one is the default. Each language's strings are
/// the text file Resources/Localization/&lt;Id&gt; (e.g. Localization/English.txt) with one
/// "KEY=text" per line; empty lines and lines starting with '#' are skipped.
/// </summary>
public class LocalizationManager : ScriptableObject
{
    /// <summary>
    /// The asset in Resources; Resources keeps a loaded asset, so every call gives the same object.
    /// </summary>
    public static LocalizationManager Instance
    {
        get { return Resources.Load<LocalizationManager>("LocalizationManager"); }
    }

    [SerializeField]
    private Language[] languages;
    public Language[] Languages { get { return languages; } }

    public Language CurrentLanguage { get; private set; }

    private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

    void OnEnable()
    {
        SetLanguage(languages[0].Id);
    }

    /// <summary>
    /// Switches to the given language and loads its strings; a language not in Languages gives the
    /// default one.
    /// </summary>
    public void SetLanguage(SystemLanguage language)
    {
        CurrentLanguage = languages[GetLanguageIndex(language)];

        strings.Clear();
        TextAsset table = Resources.Load<TextAsset>("Localization/" + CurrentLanguage.Id);
        foreach (string rawLine in table.text.Split('\n'))
        {
            string line = rawLine.TrimEnd('\r');
            int separator = line.IndexOf('=');
            if (line.Length == 0 || line[0] == '#' || separator <= 0)
            {
                continue;
            }
            strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
        }
    }

    /// <summary>
    /// The index of the language in Languages, or 0 (the default language) when it is not there.
    /// </summary>
    public int GetLanguageIndex(SystemLanguage language)
    {
        for (int i = 0; i < languages.Length; i++)
        {
            if (languages[i].Id == language)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// The text of key in the current language; the key itself when the language has no such text.
    /// </summary>
    public string GetString(string key)
    {
        string text;
        if (strings.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}
