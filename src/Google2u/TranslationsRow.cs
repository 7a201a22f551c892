/*
 * Holds one row of a translation table as four trimmed text columns. The columns can be read by
 * position through the indexer, by column name, or all at once as a formatted string.
 */
using System;
using System.Collections.Generic;

namespace Google2u
{
	[Serializable]
	public class TranslationsRow : IGoogle2uRow
	{
		public string _COMMENT;
		public string _ENG;
		public string _FIN;
		public string _CHN;
		private static Dictionary<string, int> __fastIndexLookup;
		
		/// <summary>
		/// The string ID argument is accepted but not stored. Each other argument is trimmed, so
		/// passing null throws.
		/// </summary>
		public TranslationsRow(string __STRING_ID, string __COMMENT, string __ENG, string __FIN, string __CHN)
		{
			_COMMENT = __COMMENT.Trim();
			_ENG = __ENG.Trim();
			_FIN = __FIN.Trim();
			_CHN = __CHN.Trim();
		}
		/// <summary>
		/// Matches the indices 0 to 3 that GetStringDataByIndex accepts.
		/// </summary>
		public int Length { get { return 4; } }
		public string this[int i]
		{
			get 
			{
				return GetStringDataByIndex(i);
			}
		}
		/// <summary>
		/// Any index outside 0 to 3, including negatives, falls through the switch and yields an
		/// empty string instead of throwing.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string returnVal = string.Empty;
			switch (index)
			{
				case 0:
					returnVal = _COMMENT.ToString();
					break;
				case 1:
					returnVal = _ENG.ToString();
					break;
				case 2:
					returnVal = _FIN.ToString();
					break;
				case 3:
					returnVal = _CHN.ToString();
					break;
			}
			
			return returnVal;
		}
		
		/// <summary>
		/// Names match case-sensitively, so "eng" or an unknown name returns an empty string.
		/// </summary>
		public string GetStringData(string colID)
		{
			string returnVal = string.Empty;
			switch (colID)
			{
				case "COMMENT":
					returnVal = _COMMENT.ToString();
					break;
				case "ENG":
					returnVal = _ENG.ToString();
					break;
				case "FIN":
					returnVal = _FIN.ToString();
					break;
				case "CHN":
					returnVal = _CHN.ToString();
					break;
			}
			
			return returnVal;
		}
		/// <summary>
		/// For example, COMMENT "x", ENG "Hi" and empty others give "{COMMENT : x} {ENG : Hi} {FIN
		/// : } {CHN : } ", which ends with a space.
		/// </summary>
		public override string ToString()
		{
			string returnVal = string.Empty;
			returnVal += "{COMMENT : " + _COMMENT.ToString() + "} ";
			returnVal += "{ENG : " + _ENG.ToString() + "} ";
			returnVal += "{FIN : " + _FIN.ToString() + "} ";
			returnVal += "{CHN : " + _CHN.ToString() + "} ";

			return returnVal;
		}
	}
}
