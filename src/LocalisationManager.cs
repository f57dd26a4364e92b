using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Text for the current language, from the string table Resources/Localisation/[language code]
/// ("Key=Text" lines, "\n" for a new line), with English behind it; and the font and size the
/// localised labels use.
/// </summary>
public class LocalisationManager : SingletonMonoBehaviour<LocalisationManager>
{
	private const string TABLE_PATH = "Localisation/";

	public UIFont referenceFont;
	public UIFont[] doNotOverride = new UIFont[0];

	[SerializeField]
	private float m_FontScale = 1f;

	private Dictionary<string, string> m_Table;

	public string CurrentLanguage { get; private set; }

	public override void Awake()
	{
		base.Awake();

		LoadLanguage(LanguageForSystem(Application.systemLanguage));
	}

	/// <summary>
	/// A language without a table of its own reads the English one.
	/// </summary>
	private void LoadLanguage(LanguageEnum lLanguage)
	{
		TextAsset lTable = Resources.Load<TextAsset>(TABLE_PATH + lLanguage);

		if (lTable == null)
		{
			lLanguage = LanguageEnum.en;
			lTable = Resources.Load<TextAsset>(TABLE_PATH + lLanguage);
		}

		CurrentLanguage = lLanguage.ToString();
		m_Table = new Dictionary<string, string>();

		if (lTable == null)
		{
			Debug.LogError("[Localisation] No string table found");
			return;
		}

		foreach (string lLine in lTable.text.Split('\n'))
		{
			int lSplit = lLine.IndexOf('=');
			if (lSplit > 0)
			{
				m_Table[lLine.Substring(0, lSplit).Trim()] = lLine.Substring(lSplit + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
	}

	private static LanguageEnum LanguageForSystem(SystemLanguage lLanguage)
	{
		switch (lLanguage)
		{
			case SystemLanguage.German: return LanguageEnum.de;
			case SystemLanguage.Spanish: return LanguageEnum.es;
			case SystemLanguage.French: return LanguageEnum.fr;
			case SystemLanguage.Italian: return LanguageEnum.it;
			case SystemLanguage.Portuguese: return LanguageEnum.pt;
			case SystemLanguage.Russian: return LanguageEnum.ru;
			default: return LanguageEnum.en;
		}
	}

	/// <summary>
	/// The key itself when the table has no text for it.
	/// </summary>
	public string GetLocalisation(string lKey)
	{
		string lText;

		if (lKey != null && m_Table != null && m_Table.TryGetValue(lKey, out lText))
		{
			return lText;
		}

		Debug.LogWarning("[Localisation] Missing text for key: " + lKey);
		return lKey;
	}

	/// <summary>
	/// The text with {0}, {1}... filled from the arguments.
	/// </summary>
	public string GetLocalisation(LocalisationEnum lKey, params string[] lArgs)
	{
		string lText = GetLocalisation(lKey.ToString());

		return lArgs != null && lArgs.Length > 0 ? string.Format(lText, lArgs) : lText;
	}

	/// <summary>
	/// The singular key for a count of one, otherwise its plural (the key plus "s"): Hour, Hours.
	/// </summary>
	public string GetLocalisationPlural(string lKey, int lCount)
	{
		return GetLocalisation(lCount == 1 ? lKey : lKey + "s");
	}

	/// <summary>
	/// The text a UILocalisation label shows for its id.
	/// </summary>
	public string GetLocalisationComponent(string lId)
	{
		return GetLocalisation(lId);
	}

	public int GetScaledFontSize(int lSize)
	{
		return Mathf.RoundToInt(lSize * m_FontScale);
	}
}
