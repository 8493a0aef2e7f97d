/*
 * Resolves a font for a language code from an inspector list through a lazily found singleton,
 * returning the first exact match or else the default font.
 */
using UnityEngine;

public class FontManager : MonoBehaviour {
	[System.Serializable]
	public class FontEntry {
		public string languageCode;
		public Font font;
	}

	public FontEntry[] fonts;

	public Font defaultFont;
	public static FontManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<FontManager>();
				if (instance == null) {
					// Loads and instantiates the Resources prefab when the scene has no instance.
					instance = Instantiate(Resources.Load<FontManager>("Font Manager"));
				}
			}
			return instance;
		}
	}
	private static FontManager instance;

	public Font GetFont(string languageCode) {
		for (int i = 0; i < fonts.Length; i++) {
			if (fonts[i].languageCode == languageCode) {
				return fonts[i].font;
			}
		}
		return defaultFont;
	}
}
