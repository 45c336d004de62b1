using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 로컬라이징 테이블. Rows from Resources "Localizing": Key, then one column a language (named as
/// in LocalizingLanguage).
/// </summary>
public class LocalizingTable
{
	#region static

	private static LocalizingTable sInstance = null;

	public static LocalizingTable get
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new LocalizingTable();
			}
			return sInstance;
		}
	}

	#endregion

	public LocalizingLanguage aLanguage { get; private set; }

	private Dictionary<string, List<string>> mTexts = new Dictionary<string, List<string>>();

	private Dictionary<LocalizingLanguage, int> mColumns = new Dictionary<LocalizingLanguage, int>();

	private LocalizingTable()
	{
		aLanguage = GetDefaultLanguage();

		string[] lLines = Resources.Load<TextAsset>("Localizing").text.Split('\n');
		List<string> lHeader = _SplitLine(lLines[0]);
		for (int lIdx = 1; lIdx < lHeader.Count; lIdx++)
		{
			mColumns[ParseLocalizingLanguage(lHeader[lIdx])] = lIdx;
		}

		for (int lIdx = 1; lIdx < lLines.Length; lIdx++)
		{
			List<string> lColumns = _SplitLine(lLines[lIdx]);
			if (lColumns.Count > 1)
			{
				mTexts[lColumns[0]] = lColumns;
			}
		}
	}

	public void SetLanguage(LocalizingLanguage pLanguage)
	{
		aLanguage = pLanguage;
	}

	public LocalizingLanguage GetDefaultLanguage()
	{
		return LocalizingLanguage.English;
	}

	/// <summary>
	/// An unknown name gives the default language.
	/// </summary>
	public LocalizingLanguage ParseLocalizingLanguage(string pLanguage)
	{
		LocalizingLanguage lLanguage;
		if (Enum.TryParse(pLanguage, out lLanguage) && Enum.IsDefined(typeof(LocalizingLanguage), lLanguage))
		{
			return lLanguage;
		}
		return GetDefaultLanguage();
	}

	/// <summary>
	/// The text of the key in the current language; a missing key gives the key itself.
	/// </summary>
	public string GetLocalizingText(string pKey)
	{
		List<string> lColumns;
		int lColumn;
		if (pKey == null || !mTexts.TryGetValue(pKey, out lColumns) || !mColumns.TryGetValue(aLanguage, out lColumn) || lColumn >= lColumns.Count)
		{
			return pKey;
		}
		return lColumns[lColumn];
	}

	private static List<string> _SplitLine(string pLine)
	{
		return new List<string>(pLine.TrimEnd('\r').Split(','));
	}
}
