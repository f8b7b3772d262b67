/*
 * Re-translates TextMesh labels in place when the language changes. Each label registers in a
 * static list on Awake, noting the language its text was written in. UpdateLabels drops labels
 * whose TextMesh is gone; each remaining label finds its text in the English or Russian table and
 * swaps in the string at the same index for the current language.
 */
using System.Collections.Generic;
using UnityEngine;

public class HotLocalize : MonoBehaviour 
{
	public BaseFunctions.SystemLanguages initLanguage;

	public TextMesh textComponent;

	public static List<HotLocalize> trackedLabels = new List<HotLocalize>();

    public static void UpdateLabels()
    {
		for(int i = 0; i < trackedLabels.Count; i++)
		{
			if(trackedLabels[i].textComponent != null)
			{
				trackedLabels[i].UpdateLabel();
			}
			else
			{
				trackedLabels.RemoveAt(i);
				// Removing shifts later entries down one, so stepping back re-checks this index.
				i--;
			}
		}
    }
	
	void Awake() 
	{
		textComponent = GetComponent<TextMesh>();
		initLanguage = Localizations.currentLanguage;
		trackedLabels.Add(this);
	}
	
	public void UpdateLabel () 
	{
		if(initLanguage == BaseFunctions.SystemLanguages.English)
		{
			for(int i = 0; i < Localizations.englishStrings.localizeStrings.Count; i++)
			{
				if(Localizations.englishStrings.localizeStrings[i] == textComponent.text)
				{
					// The table index is cast straight to StringsEnum, so table order has to match
					// enum order.
					textComponent.text = Localizations.GetString((Localizations.StringsEnum)i);
					break;
				}
			}
		}
		else if(initLanguage == BaseFunctions.SystemLanguages.Russian)
		{
			for(int i = 0; i < Localizations.russianStrings.localizeStrings.Count; i++)
			{
				if(Localizations.russianStrings.localizeStrings[i] == textComponent.text)
				{
					textComponent.text = Localizations.GetString((Localizations.StringsEnum)i);
					break;
				}
			}
		}
		initLanguage = Localizations.currentLanguage;
	}
}
