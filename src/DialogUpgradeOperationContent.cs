/*
 * Configures an item dialog from one EquipmentData in three modes: an upgrade already running, an
 * upgrade of an owned item, or a first purchase. Each mode sets its own description and button
 * captions, and only the running-upgrade mode shows the timer block and binds a live time source.
 * Every mode then sets the cost, the currency icon and the main image. The aligners are rerun
 * after text changes so each group fits its new width, and Resize reapplies fonts from the shared
 * dialog size pairs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

//======================================================================================
public class DialogUpgradeOperationContent : BaseComponent
{
	public Text				text_description;
	public Text				text_timer_description;
	public Text				text_timer;
	public Text				text_button_ok;
	public Text				text_button_cancel;
	public Text				text_cost;
	public Text				text_caption;
	public Text				text_attribute;
	public Text				text_upgrade;

	public Image			image_main;
	public ImageLoader		imageLoader_main;

	public Image			image_timer;
	public Image			image_cost_gold;
	public Image			image_cost_crystals;

	public Button			button_ok;
	public Button			button_cancel;
	public GraphicAligner	timer_aligner;
	public GraphicAligner	cost_aligner;
	public AnimatedTimer	cost_anim_timer;

	//---------------------------------------------------------------------

	public void SetData (EquipmentData eq_data)
	{
		text_caption.text = eq_data.GetLocalizedName ();

		// The attribute text is chosen by item kind: skins get a fixed line, skills show their
		// current level and its description, and other items show their combined description; the
		// owned-skill branch below overwrites it.
		if (eq_data.isSkin)
		{
			text_attribute.text = Localizations.GetString (LocalizationEnum.SKIN_ATTRIBUTE, 0);
		}
		else if (eq_data.modelPart == ModelPart.Skill)
		{
			// A level 3 skill reads "3 <level word>" followed by the description at index
			// itemLevel - 1, which is 2.
			string _txt = eq_data.itemLevel + " " + Localizations.GetString (LocalizationEnum.SKILL_LEVEL).ToLower () + "\n";
			_txt += BaseSkill.GetSkillLevelDescription (eq_data.catalogIndex, eq_data.itemLevel - 1);

			text_attribute.text = _txt;
		}
		else
		{
			text_attribute.text = eq_data.GetLocalizedDescriptionCombined ();
		}
		// Cleared here so that only the owned-item branch can set an upgrade heading.
		text_upgrade.text = "";

		// A running upgrade is checked first, so an item that is both bought and upgrading gets
		// the timer layout.
		if (eq_data.isUpgradingNow)
		{
			// The "#" in the localized template becomes the item name, line breaks are flattened
			// to spaces, and a newline and space are appended.
			text_description.text = (Localizations.GetString (LocalizationEnum.UPGRADE_QUERY_2)).Replace ("#", eq_data.GetLocalizedName ()).Replace ("\n", " ") + "\n ";
			text_timer_description.text = Localizations.GetString (LocalizationEnum.UpgradeTime);
			text_button_ok.text = Localizations.GetString (LocalizationEnum.BUY_POTIONS_CAPTION).ToLower ();
			text_button_cancel.text = Localizations.GetString (LocalizationEnum.UPGRADE_INSTANT).ToLower ();

			timer_aligner.gameObject.SetActive (true);
			timer_aligner.Align ();

			// The lambda captures eq_data, so each call returns the item's current remaining
			// seconds rather than a value fixed now.
			cost_anim_timer.time_getter = () => eq_data.remainSecondsToUpgrade;
		}
		else if (eq_data.isAlreadyBurchased)
		{
			// The heading depends on model part: weapons get the weapon title, skills none, and
			// every other part the armor title.
			if (eq_data.modelPart == ModelPart.Weapon)
			{
				text_upgrade.text = Localizations.GetString (LocalizationEnum.WEAPON_UPGRADE_TITLE);
			}
			else if (eq_data.modelPart == ModelPart.Skill)
			{
				text_upgrade.text = "";
			}
			else
			{
				text_upgrade.text = Localizations.GetString (LocalizationEnum.ARMOR_UPGRADE_TITLE);
			}

			// This branch tests itemType rather than modelPart. Skills show the next level, so a
			// level 2 skill reads "3 ..." with the description at index 2.
			if (eq_data.itemType == ItemType.Skill)
			{
				string _txt = (eq_data.itemLevel + 1) + " " + Localizations.GetString (LocalizationEnum.SKILL_LEVEL).ToLower () + "\n";
				_txt += BaseSkill.GetSkillLevelDescription (eq_data.catalogIndex, eq_data.itemLevel);

				text_attribute.text = _txt;

				text_description.text = Localizations.GetString (LocalizationEnum.UPGRADE_SKILL_CAPTION_1);
			}
			else
			{
				text_description.text = Localizations.GetString (LocalizationEnum.UPGRADE_QUERY);
			}
			text_button_ok.text = Localizations.GetString (LocalizationEnum.UPGRADE_BUTTON_CAPTION).ToLower ();
			text_button_cancel.text = Localizations.GetString (LocalizationEnum.UPGRADE_QUERY_BUTTON_CANCEL);
			timer_aligner.gameObject.SetActive (false);
		}
		else
		{
			if (eq_data.isSkin)
			{
				text_description.text = Localizations.GetString (LocalizationEnum.BUY_SKIN);
			}
			else if (eq_data.modelPart == ModelPart.Skill)
			{
				text_description.text = Localizations.GetString (LocalizationEnum.BUY_SKILL_CAPTION);
			}
			else
			{
				text_description.text = Localizations.GetString (LocalizationEnum.BUY_POTIONS_CAPTION_2).Replace ("#", eq_data.GetLocalizedName ());
			}
			text_button_ok.text = Localizations.GetString (LocalizationEnum.PRICE_WALL_BUY_BUTTON_CAPTION);
			text_button_cancel.text = Localizations.GetString (LocalizationEnum.UPGRADE_QUERY_BUTTON_CANCEL);
			timer_aligner.gameObject.SetActive (false);
		}

		// Owned items that are not upgrading show the next upgrade's price; every other case shows
		// currentCost.
		if (eq_data.isAlreadyBurchased && !eq_data.isUpgradingNow)
		{
			// The format groups digits in threes with spaces, and Trim drops the leading spaces
			// left by unused slots: 1234567 gives "1 234 567" and 500 gives "500".
			text_cost.text = eq_data.getNextUpgradeCost.ToString ("### ### ##0").Trim ();
		}
		else
		{
			text_cost.text = eq_data.currentCost.ToString ("### ### ##0").Trim ();
		}

		// A costType of 0 shows gold and 1 shows crystals; any other value hides both icons.
		image_cost_gold.gameObject.SetActive (eq_data.costType == 0);
		image_cost_crystals.gameObject.SetActive (eq_data.costType == 1);

		// Realigned after the cost text and icon change, so the group fits the new width.
		cost_aligner.Align ();

		BundleSprite	bs = eq_data.BSpriteForIcon ();
		BundleSprite	bsFull = eq_data.BSpriteForFullImage();
		// The full image is preferred, and the icon sprite is used only when BSpriteForFullImage
		// returns null.
		imageLoader_main.ShowFromBSprite (bsFull ?? bs);
		imageLoader_main.SetSpriteAlpha (1f);

		if (eq_data.itemType == ItemType.Skill)
		{
			// Only skills are scaled down; other item types are shown at full scale.
			image_main.rectTransform.localScale = Vector3.one * .75f;
		}
		else
		{
			image_main.rectTransform.localScale = Vector3.one;
		}
	}

	public override void Resize()
	{
		text_caption.fontSize			= DynamicFont.GetFontSizeByAspect (60.0f, 65.0f);
		// Body texts share the FONTSIZE_TEXTS pair and button-style labels, including the cost,
		// share FONTSIZE_BUTTONS. Each pair gives the two aspect bounds.
		text_upgrade.fontSize			= DynamicFont.GetFontSizeByAspect (DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
		text_description.fontSize		= DynamicFont.GetFontSizeByAspect (DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
		text_timer_description.fontSize	= DynamicFont.GetFontSizeByAspect (DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
		text_timer.fontSize				= DynamicFont.GetFontSizeByAspect (DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
		text_button_ok.fontSize			= DynamicFont.GetFontSizeByAspect (DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
		text_button_cancel.fontSize		= DynamicFont.GetFontSizeByAspect (DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
		text_cost.fontSize				= DynamicFont.GetFontSizeByAspect (DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);

		// Aligners run after the font changes because new sizes shift text widths.
		cost_aligner.Align ();
		timer_aligner.Align ();
	}
}
