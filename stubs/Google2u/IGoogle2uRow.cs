// Stand-in for Google2u's row interface (the spreadsheet-export plug-in is not available here):
// what every generated row class (Google2u.TranslationsRow in src/) implements.
namespace Google2u {
	public interface IGoogle2uRow {
		string GetStringData(string colID);
	}
}
