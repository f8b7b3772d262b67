/*
 * Shows how many lives the clan gift holds, a condition line with the right plural form of
 * "battles", and a request button. A refresh runs when the static need_update_view flag is raised.
 * While the gift is empty, Update polls the restore time and rewrites only the text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChatClanLifesInfoComponent : BaseComponent
{
	public GameObject					button_request_lifes_obj;
	public Text							text_request_condition; // "Получить жизни от участников вашего клана если в нём будет не менее 3х жизней"
	public GoldDigitsComponent			battles_count_digits;
							
	//---------------------------------
	private int							current_cnt = -1;
	/// <summary>
	/// Count used in the text: the stored lives when positive or when there is no clan, else the
	/// clan's battlesBonus.
	/// </summary>
	private int							display_cnt = -1;
	private string						current_time_string = string.Empty;
	/// <summary>
	/// Static, so any code can request a refresh; the first instance to reach Update clears it for
	/// all.
	/// </summary>
	public static bool					need_update_view = true;
	
	public void UpdateUIContent()
	{
		current_cnt = PlayerData.preferences.livesForGift;
		display_cnt = (current_cnt > 0 || PlayerData.preferences.clan == null) ? current_cnt : PlayerData.preferences.clan.battlesBonus;
		
		// The digits are rebuilt only when the number changes.
		if (battles_count_digits.number != current_cnt)
		{
			battles_count_digits.number = current_cnt;
			battles_count_digits.Create();
		}
		button_request_lifes_obj.SetActive(ClanManager.CanMakeLifesRequest());
		UpdateConditionText();
		Resize();
	}
	
	void UpdateConditionText()
	{
		// Plural form index passed to GLOBAL_BATTLES. In Russian, 1, 21, 31 and 41 give form 0, 2
		// to 4 and the same endings from 22 to 44 give form 1, and other counts give form 2; e.g.
		// 23 gives form 1. In other languages, 1 gives form 0 and anything else gives form 1.
		int grm_case_number = 0;
		
		switch (Localizations.currentLanguage)
		{
			case BaseFunctions.SystemLanguages.Russian:
				if (display_cnt == 1 || display_cnt == 21 || display_cnt == 31 || display_cnt == 41)
					grm_case_number = 0;
				else
				if ((display_cnt >= 2 && display_cnt <= 4) || (display_cnt >= 22 && display_cnt <= 24) || (display_cnt >= 32 && display_cnt <= 34) || (display_cnt >= 42 && display_cnt <= 44))
					grm_case_number = 1;
				else
					grm_case_number = 2;
			break;
			default:
				if (display_cnt == 1)
					grm_case_number = 0;
				else
				{
					grm_case_number = 1;
				}
			break;
		}

		string text = Localizations.GetString(LocalizationEnum.CLAN_GIFT_DESCRIPTION) + " " + display_cnt + " " + Localizations.GetString(LocalizationEnum.GLOBAL_BATTLES, grm_case_number);
		// When no lives remain, the restore countdown is appended, with #time replaced by the last
		// polled time string.
		if (current_cnt == 0)
			text +=  " " + Localizations.GetString(LocalizationEnum.SERVER_CMD_RESTORE_LIVES_TIME).Replace("#time", current_time_string);
		
		text_request_condition.text = text; 
	}
	
	private void Update()
	{
		if (need_update_view)
		{
			need_update_view = false;
			UpdateUIContent();
		}
		else
		if (current_cnt == 0 && PlayerData.preferences.clan != null)
		{
			string tm = PlayerData.preferences.clan.TimeToRestoreGiftBattles;
			// Text is rebuilt only when the time string changes, not every frame.
			if (current_time_string != tm)
			{
				current_time_string = tm;
				UpdateConditionText();
			}
		}
	}
	
	public void OnButtonRequest()
	{
		ClanManager.ProcessAskLifes(null);
	}
	
	public override void Resize()
	{
		text_request_condition.fontSize = DynamicFont.GetFontSizeByAspect(28, 33);
	}
}
