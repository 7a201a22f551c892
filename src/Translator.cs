/*
 * Lazily created singleton that maps text ids to strings from the Google2u Translations table. It
 * stores the chosen language code in PlayerPrefs under "language", with "eng" as the default.
 * Get_Text returns the id itself when the row is missing or the language code is not "eng", "fin"
 * or "chn".
 */
using UnityEngine;
using System.Collections.Generic;

public class Translator {
	static Translator instance;
	
	static string default_language = "eng";
	public static string current_language;

	static Dictionary<string, int> lp;

	/*
	 Translator constructor.
	 */
	public Translator()
	{
		// A later construction returns early, so current_language is loaded only by the first
		// instance.
		if (instance != null)
			return;
		
		instance = this;

		current_language = PlayerPrefs.GetString("language", default_language);
	}
	
	/*
	 The singleton instance getter.
	 */
	public static Translator Instance
	{
		
		get{
			if (instance == null)
				instance = new Translator();
			return instance;
		}
		
	}

	public string Get_Current_Language() {
		return current_language;
	}

	public void Set_Current_Language(string language) {
		current_language = language;
		PlayerPrefs.SetString ("language", language);
	}

	/*
	 Custom methods below
	 */
	public string Get_Text(string id, string language = "") {
		string use_language = language;
		string return_value = id;
		
		// An empty argument means the current language, so Get_Text("x") uses current_language.
		if (use_language == string.Empty)
			use_language = current_language;

		Google2u.TranslationsRow google_row = Google2u.Translations.Instance.GetRow (id);

		if (google_row != null) {
			switch (use_language) {
				case "eng":
					return_value = google_row._ENG;
					break;

				case "fin":
					return_value = google_row._FIN;
					break;

				case "chn":
					return_value = google_row._CHN;
					break;
	
				default:
					// Here return_value still holds the id, and that is what is returned.
					Log.Error("NO PROPER LANGUAGE KEY SUPPLIED");
					break;
			}
		}else{
			Log.Warning("Translation ID " + id + " not found");
		}

		return return_value;
	}
}
