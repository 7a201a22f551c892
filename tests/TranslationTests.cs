using UnityEngine;
using Xunit;

// Job 21: translations by language.
public class TranslationTests : GameTest {
	[Fact]
	public void Texts_come_by_language_and_the_choice_is_kept() {
		EngineHost.PrefsFolder = prefs_folder;
		Translator t = Translator.Instance;
		t.Set_Current_Language("fin");
		Assert.Equal("Aloita", t.Get_Text("menu_start"));
		Assert.Equal("Start", t.Get_Text("menu_start", "eng"));
		Assert.Equal("no_such_text_id", t.Get_Text("no_such_text_id"));

		// A restart reads the choice back from the saved prefs.
		EngineHost.PrefsFolder = prefs_folder;
		Assert.Equal("fin", PlayerPrefs.GetString("language", "eng"));
		t.Set_Current_Language("eng");
	}
}
