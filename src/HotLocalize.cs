using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Компонент текста, который может исправляться в локали. Заменяет обычные Text.
/// </summary>
public class HotLocalize : MonoBehaviour
{
	/* Строковый ID строки который мы будем показывать */
	public string stringIdText;

	/* Перечислительный ID строки, который мы будем показывать, он получается из строкового */
	public LocalizationEnum stringIdEnum;

	/* Текст, который будем исправлять */
	public Text controlledText = null;

	/* Принудительный верхний регистр */
	public bool forced_UpperCase;

	/* Принудительный нижний регистр */
	public bool forced_LowerCase;

	/* Принудительное отсечение переносов */
	public bool forced_NoWrap;

	/* Текущий язык для получения данных из локали */
	static public BaseFunctions.SystemLanguages languageForHotLocalize = BaseFunctions.SystemLanguages.English;

	/* Оригинальный размер текста */
	public Vector3 originalScale = new Vector3(1.0f, 1.0f, 1.0f);

	/* Аваке */
	void Awake()
	{
		/* Как только будет запущен наш класс, мы должны оперативно назначить строку. */
		SetText();
	}

	public void SetText()
	{
		// Falls back to a Text on the same object; without one, nothing happens.
		if (controlledText == null && !FindTextComponent())
			return;

		if (!string.IsNullOrEmpty(stringIdText))
		{
			/* Парсим строку. */
			stringIdEnum = (LocalizationEnum) Enum.Parse(typeof(LocalizationEnum), stringIdText);

			/* Получаем локализованную строку с компонента в виде перечислителя из строки. */
			string rawString = Localizations.GetString(stringIdEnum, languageForHotLocalize);

			// Upper case applies first, so setting both flags gives lower case.
			if (forced_UpperCase)
			{
				rawString = rawString.ToUpper();
			}

			if (forced_LowerCase)
			{
				rawString = rawString.ToLower();
			}

			if (forced_NoWrap)
			{
				rawString = rawString.Replace('\n', ' ');
			}

			controlledText.text = rawString;

			// The scale comes from the localization table and multiplies originalScale, so repeat
			// calls do not compound.
			float scaleFactor = Localizations.GetSizeOfString(stringIdEnum, languageForHotLocalize);
			((RectTransform)controlledText.transform).localScale = originalScale * scaleFactor;
		}
	}

	public bool FindTextComponent()
	{
		controlledText = GetComponent<Text>();
		return (controlledText != null);
	}

	public static string ToTitleCase(string str)
	{
		if (str == null)
		{
			return null;
		}
		// Only the first character is raised; a one-character string is fully uppercased, and an
		// empty string is returned unchanged.
		if (str.Length > 1)
			return char.ToUpper(str[0]) + str.Substring(1);
		return str.ToUpper();
	}
}
