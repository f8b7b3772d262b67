/*
 * Shows the details panel for one piece of equipment: picture, name, description, level, cost, and
 * the buy, equip, unequip and upgrade buttons that fit its state. The shown item lives in the
 * static edata. UpdateItemState resets every widget, then rebuilds them from that data and calls
 * SetCost for the price area. Update and UpdateTimerText refresh the upgrade countdown each time
 * the second changes. Init must run first, because the static methods work through the instance it
 * stores. A separate panel can show the player's equipped armor, weapon and shield side by side;
 * UpdateEquippedContent and AddEquipped build it from the static flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;


public class ItemDetailsLayer : BaseLayer
{
	[SerializeField]
	public static ItemDetailsLayer instance;

	[SerializeField]
	public ImageLoader imgLoader_back;
	[SerializeField]
	public UnityEngine.UI.Image img_border;
	[SerializeField]
	public UnityEngine.UI.Button button_buy;
	[SerializeField]
	public UnityEngine.UI.Button button_equip;
	[SerializeField]
	public UnityEngine.UI.Button button_unequip;
	[SerializeField]
	public UnityEngine.UI.Button button_upgrade;
	[SerializeField]
	public UnityEngine.UI.Text text_condition;

	[SerializeField]
	public UnityEngine.UI.Image img_cost_gold;
	[SerializeField]
	public UnityEngine.UI.Image img_cost_crystals;
	[SerializeField]
	public UnityEngine.UI.Text text_cost;
	[SerializeField]
	public UnityEngine.UI.Text text_trade;
	[SerializeField]
	public UnityEngine.UI.Text text_upgrade_cost;
	[SerializeField]
	public UnityEngine.UI.Text txt_btn_equip;
	[SerializeField]
	public UnityEngine.UI.Text txt_btn_unequip;
	[SerializeField]
	public ObjectsTimeSwap timeswap_trade;
	[SerializeField]
	public UnityEngine.UI.ScrollRect description_scroll;
	[SerializeField]
	public UnityEngine.UI.Text text_caption;
	[SerializeField]
	public UnityEngine.UI.Text text_description;

	//Condition layers
	[SerializeField]
	public UnityEngine.UI.Text text_condition1;
	[SerializeField]
	public UnityEngine.UI.Text upgradeValueLabel;
	[SerializeField]
	public UnityEngine.UI.Text levelLabel;
	[SerializeField]
	public UnityEngine.UI.Text text_equipped;

	int current_upgrage_seconds;

	// Equipped layers
	[SerializeField]
	public UnityEngine.RectTransform equipped_panel;

	public GraphicAligner cost_align;
	public UnityEngine.UI.Text unavailableCostText;
	public GraphicAligner unavailableAlignScript;

	static Material _material_sepia = null;

	/// <summary>
	/// Outside play mode the material is loaded on every call and never cached. During play it is
	/// loaded once and reused. The as-cast yields null if the resource is not a Material.
	/// </summary>
	public static Material material_sepia
	{
		get
		{
			if (Application.isPlaying) {
				if (_material_sepia == null) {
					_material_sepia = Resources.Load("Images/skills/ContrastGreySepia") as Material;
				}
				return _material_sepia;
			}
			return Resources.Load("Images/skills/ContrastGreySepia") as Material;
		}
	}

	/// <summary>
	/// Every static method here dereferences instance, so they all need this layer initialised
	/// first.
	/// </summary>
	protected override void Init()
	{
		instance = this;
	}
	

	/// <summary>
	/// With all three flags cleared, UpdateEquippedContent destroys the equipped panels and builds
	/// none. edata is dropped afterwards, so the next UpdateItemState starts with no stored item.
	/// </summary>
	protected override void OnFinishHiding ()
	{
		is_show_equipped_armor = false;
		is_show_equipped_shield = false;
		is_show_equipped_weapon = false;
		UpdateEquippedContent();
		edata = null;
	}

	protected override void OnShow ()
	{
		OnResize();
	}

	/// <summary>
	/// Equipped panels are resized first so they follow the new layout. Each text then takes a size
	/// picked by DynamicFont from its pair according to the screen aspect.
	/// </summary>
	protected override void OnResize()
	{
		UpdateEquippedSizes ();

		upgradeValueLabel.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_trade.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_upgrade_cost.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		txt_btn_equip.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_cost.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect (55, 65);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
		text_condition.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
		text_equipped.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
		text_condition1.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
	}

    /// <summary>
    /// UpdateItemState stores the shown item here. SetCost, the timer and the button handlers read
    /// it back.
    /// </summary>
    public static EquipmentData edata = null;
	public static bool is_show_equipped_armor = false;
	public static bool is_show_equipped_shield = false;
	public static bool is_show_equipped_weapon = false;

	/// <summary>
	/// Holds the panels currently shown for equipped items. A panel's index in this list sets its
	/// column in AddEquipped.
	/// </summary>
	public static List<ItemDetailsEquippedComponent> equipped_list = new List<ItemDetailsEquippedComponent>();

	/// <summary>
	/// All three flags are replaced at once, so any flag left at its default of false removes that
	/// panel on the immediate rebuild.
	/// </summary>
	public static void SetEquippedContent(bool show_equipped_armor = false, bool show_equipped_shield = false, bool show_equipped_weapon = false)
	{
		is_show_equipped_armor = show_equipped_armor;
		is_show_equipped_shield = show_equipped_shield;
		is_show_equipped_weapon = show_equipped_weapon;
		UpdateEquippedContent ();
	}

	/// <summary>
	/// Old panels are destroyed before new ones are made. The order armor, weapon, shield sets the
	/// columns from left to right. Each item's level is read from its catalog at the player's
	/// equipped index.
	/// </summary>
	public static void UpdateEquippedContent()
	{
		for (int i = 0; i < equipped_list.Count; ++i) {
			Destroy(equipped_list[i].gameObject);
		}
		equipped_list.Clear ();
		
		if (is_show_equipped_armor) {
			int level = ArmorCatalog.catalog [PlayerData.preferences.equippedArmor].itemLevel;
			AddEquipped(EquipmentData.DataForArmor(level));
		}
		if (is_show_equipped_weapon) {
			int level = WeaponCatalog.catalog [PlayerData.preferences.equippedWeapon].itemLevel;
			AddEquipped(EquipmentData.DataForSword(level));
		}
		if (is_show_equipped_shield) {
			int level = ShieldCatalog.catalog [PlayerData.preferences.equippedShield].itemLevel;
			AddEquipped (EquipmentData.DataForShield (level));
		}
	}

	public void OnTradeButton()
	{
        TradeOperation.StartTrade (edata);
	}
	
	public void OnEquipButton()
	{
        PlayerData.preferences.EquipSkin (edata);
	}
	
	/// <summary>
	/// The unequip button is hidden before SendCharacterInfo runs. The details refresh only in its
	/// callback, and the null argument makes UpdateItemState reuse the stored edata.
	/// </summary>
	public void OnUnEquipButton()
	{
		instance.button_unequip.gameObject.SetActive (false);
        InventoryHelper.UnEquipSkin();
        PlayerData.preferences.SendCharacterInfo(delegate(string jsonString) {
            UpdateItemState(null);
        });
	}

	/// <summary>
	/// The remaining time is polled every frame, but the text and cost are rebuilt only when the
	/// whole-second value changes.
	/// </summary>
	void Update()
	{
		// Timer for Upgrade 
		if(edata.isUpgradingNow) {            
			int sec = edata.remainSecondsToUpgrade;                   
			if (current_upgrage_seconds != sec) {
				current_upgrage_seconds = sec;
				UpdateTimerText();
			}
		}
	}

	/// <summary>
	/// During an upgrade this re-runs SetCost with is_show_gold false, so the price shows with the
	/// crystal icon and the instant-upgrade label.
	/// </summary>
	void UpdateTimerText()
	{
		if (edata.isUpgradingNow) {
			text_condition1.text = Localizations.GetString (LocalizationEnum.item_upg) + " " + EquipmentMenu.ConvertSecondsToText (edata.remainSecondsToUpgrade);
			SetCost(edata.currentCost, false);
		}else{
			text_condition1.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Does nothing while the layer is hidden. A null argument keeps the stored edata. Every widget
	/// is reset first so nothing from an earlier item survives, and only the parts that fit the
	/// item's state are switched back on.
	/// </summary>
	public static void UpdateItemState(EquipmentData details_data = null)
	{
        if (!IsDisplayed(instance)) return;

        if (details_data != null) edata = details_data;
        details_data = edata;
        instance.text_caption.text = string.Empty;
		instance.text_description.text = string.Empty;
		instance.text_condition1.text = string.Empty;
		instance.text_condition1.color = Color.white;
		instance.text_condition.gameObject.SetActive (false);
		instance.button_buy.gameObject.SetActive (false);
		instance.button_equip.gameObject.SetActive (false);
		instance.button_unequip.gameObject.SetActive (false);
		instance.button_upgrade.gameObject.SetActive (false);
		instance.text_trade.text = string.Empty;
		instance.upgradeValueLabel.gameObject.SetActive (false);
		// Forces the next Update to rewrite the upgrade timer text cleared above.
		instance.current_upgrage_seconds = int.MinValue;

        if (details_data != null) {
            // Preferences are saved and badges refreshed only when RemoveNewContent reports a
            // change for this type and id.
            if(GamePreferences.RemoveNewContent(details_data.itemType, details_data.itemId))
            {
                GamePreferences.SavePreferences();
                GamePreferences.UpdateNewContentUIBadges ();
            }
			// Falls back to the icon when there is no full-size image.
			BundleSprite bsprite = details_data.BSpriteForFullImage();
			if(bsprite == null) bsprite = details_data.BSpriteForIcon();
			instance.imgLoader_back.gameObject.SetActive(true);
			instance.imgLoader_back.bundleName = bsprite.bundle_name;
			instance.imgLoader_back.assetName = bsprite.asset_name;
			instance.imgLoader_back.imageName = bsprite.texture_name;
			instance.imgLoader_back.ShowImage(null);

            #region Sepia Skin
            {
                // Unavailable items get the sepia material. Available ones are reset to null, the
                // default material, so a tint left by an earlier item goes away.
                instance.imgLoader_back.ImageComponent.material = details_data.isItemAvailable ? null : material_sepia;
            }
            #endregion

			// Line breaks in the name become spaces so the caption stays on one line.
			instance.text_caption.text = details_data.GetLocalizedName().Replace("\n", " ");
			instance.text_description.text = details_data.GetLocalizedDescriptionCombined();

            
            // Skipped when levelLabel is null. Weapon, shield, skill and armor items show the
            // lower-cased level word followed by the number. Other types clear the label.
            if (instance.levelLabel != null)
            	if(details_data.itemType == ItemType.Weapon || details_data.itemType == ItemType.Shield || details_data.itemType == ItemType.Skill || details_data.itemType == ItemType.Armor)
                    instance.levelLabel.text = Localizations.GetString(LocalizationEnum._level).ToLower() + " " + details_data.itemLevel.ToString();
                else instance.levelLabel.text = string.Empty;
            

            // The text rect is sized to its preferred height so the scroll view knows the content
            // size. For example, content 300 high in a 500-high viewport gets Clamped movement,
            // and anything at least as tall as the viewport gets Elastic.
            float content_height = instance.text_description.preferredHeight;
			float viewport_height = instance.description_scroll.GetComponent<RectTransform>().sizeDelta.y;
			instance.text_description.rectTransform.sizeDelta = new Vector2(0.0f, content_height);
			// Description : Movement
			if(content_height < viewport_height) {
                {                    
                      instance.description_scroll.movementType = ScrollRect.MovementType.Clamped;
                }
			}else{
                {
                    instance.description_scroll.movementType = ScrollRect.MovementType.Elastic;
                }
			}
			
			// The unavailable-cost group is turned back on only by SetCost's branch for items that
			// are neither available nor skins. A costType of 0 picks gold, and any other value
			// picks crystals.
			instance.unavailableAlignScript.gameObject.SetActive(false);
            SetCost(details_data.currentCost, details_data.costType == 0);
			instance.img_border.gameObject.SetActive(false);

            if (details_data.modelPart == ModelPart.Weapon) instance.upgradeValueLabel.text = Localizations.GetString(LocalizationEnum.skn_dmg); else
                instance.upgradeValueLabel.text = Localizations.GetString(LocalizationEnum.skn_armor);

				// Equipped skins get only the unequip button. Equipped non-skins get the upgrade
				// button when a next upgrade exists. Unequipped items always get the equip button,
				// plus the upgrade button for non-skins that have a next upgrade.
				if (details_data.isCanBeUquipped) {
					if (details_data.isEquipped) {
						if(details_data.isSkin){
							instance.button_unequip.gameObject.SetActive (true);
						}else{
							if (details_data.isNextUpgradeExist) {
								instance.button_upgrade.gameObject.SetActive (true);
								instance.upgradeValueLabel.gameObject.SetActive (true);
								// Digit grouping turns 1234567 into "1 234 567". 500 becomes "500"
								// once Trim removes the spaces of the empty groups.
								instance.text_upgrade_cost.text = edata.getNextUpgradeCost.ToString ("### ### ##0").Trim ();

								// Upgrades are compared against gold. With 1500 needed and 1000
								// held, the button text turns red and bold.
								if(edata.getNextUpgradeCost <= PlayerData.preferences.goldCount)
								{
									instance.button_upgrade.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.white, Color.black, FontStyle.Normal);
								}
								else{
									instance.button_upgrade.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.red, Color.red, FontStyle.Bold);
								}
							}
						}
					} else {
						instance.button_equip.gameObject.SetActive (true);
						// This is the position when the equip button stands alone. It moves to x
						// 807 below when the upgrade button is shown beside it.
						instance.button_equip.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(490.0f, 0.4f);

						if (!details_data.isSkin) {
							if (details_data.isNextUpgradeExist) {
								instance.button_upgrade.gameObject.SetActive (true);
								instance.upgradeValueLabel.gameObject.SetActive (true);
								instance.text_upgrade_cost.text = edata.getNextUpgradeCost.ToString ("### ### ##0").Trim ();

                                if (edata.getNextUpgradeCost <= PlayerData.preferences.goldCount)
								{
									instance.button_upgrade.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.white, Color.black, FontStyle.Normal);
								}
								else{
									instance.button_upgrade.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.red, Color.red, FontStyle.Bold);
								}
								
								instance.button_equip.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(807.0f, 0.4f);


							}
					    }
					}
				}
			
			
			// The red unavailable line appears only when no upgrade is running, because during an
			// upgrade UpdateTimerText writes this text.
			if(!details_data.isUpgradingNow){
				if(!details_data.isItemAvailable){
					instance.text_condition1.text = Localizations.GetString(LocalizationEnum.gen_unavailable);
					instance.text_condition1.color = new Color32(255, 30, 30, 255);
				}
			}
		}
		
		UpdateEquippedSizes ();
	}

	// Equipped layers
	public static void AddEquipped(EquipmentData equip_data)
	{
		// The new panel is parented to equipped_panel, keeping its local layout. It then gets the
		// full image (or the icon), the upper-cased name and the description.
		ItemDetailsEquippedComponent v = instance.LoadComponent<ItemDetailsEquippedComponent>();
		
		RectTransform rt = v.GetComponent<RectTransform>();
		rt.SetParent(instance.equipped_panel, false);
		
		BundleSprite bsprite = equip_data.BSpriteForFullImage ();
		if(bsprite == null)bsprite = equip_data.BSpriteForIcon ();
		v.imageLoader_main.ShowFromBSprite(bsprite,null);
        v.text_caption.text = equip_data.GetLocalizedName().ToUpper();
        v.text_description.text = equip_data.GetLocalizedDescriptionCombined();
		
		equipped_list.Add (v);

        // Every panel is re-anchored, not only the new one. Panel i spans the horizontal anchors
        // 0.3333*i to 0.3333*(i+1), so i = 2 covers 0.6666 to 0.9999. Zero offsets make each panel
        // fill its column at full height.
        for (int i = 0; i < equipped_list.Count; ++i)
        {
            equipped_list[i].rtransform.anchoredPosition = new Vector2(0.0f, 0.5f);
            
            equipped_list[i].rtransform.anchorMin = new Vector2(0.3333f * i, 0.0f);
            equipped_list[i].rtransform.anchorMax = new Vector2(0.3333f * (i + 1), 1.0f);

            equipped_list[i].rtransform.offsetMin = new Vector2(0.0f, 0.0f);
            equipped_list[i].rtransform.offsetMax = new Vector2(0.0f, 0.0f);

            equipped_list[i].Resize();
        }
	}

	static void UpdateEquippedSizes()
	{
		for (int i = 0; i < equipped_list.Count; ++i) {
			equipped_list[i].Resize();
		}
	}

	/// <summary>
	/// Holds the last affordability result. The buy button is restyled only when this flips, and
	/// because it starts true, an affordable first call leaves the current style in place.
	/// </summary>
	static bool is_cost_enought = true;

	/// <summary>
	/// A cost of zero or less hides the buy button. Available items and skins show the buy button
	/// with price, icon and label. Other items show only the price in the unavailable group. Reads
	/// edata, so edata must be set before calling.
	/// </summary>
	public static void SetCost(int _cost, bool is_show_gold = true)
	{
		if (_cost > 0) {
            if(edata.isItemAvailable || edata.isSkin)
            {
                int wariligga = is_show_gold ? PlayerData.preferences.goldCount : PlayerData.preferences.crystallsCount;
                instance.button_buy.gameObject.SetActive (true);
				instance.text_cost.text = _cost.ToString ("### ### ##0").Trim ();

				// The check uses gold or crystals according to is_show_gold. A cost of 200 against
				// 150 crystals is unaffordable, so after an affordable call the text turns red and
				// bold.
				if (is_cost_enought != (_cost <= wariligga)) {
					is_cost_enought = _cost <= wariligga;
					if (_cost <= wariligga) {
						instance.button_buy.GetComponent<WhiteButton> ().SetDefaultTextStyle (Color.white, Color.black, FontStyle.Normal);
					} else {
						instance.button_buy.GetComponent<WhiteButton> ().SetDefaultTextStyle (Color.red, Color.red, FontStyle.Bold);
					}
				}

				instance.img_cost_gold.gameObject.SetActive (is_show_gold);
				instance.img_cost_crystals.gameObject.SetActive (!is_show_gold);

				instance.cost_align.Align ();

                // Play is skipped while the animation runs, so the per-second timer calls do not
                // call it again.
                if(!instance.timeswap_trade.is_playing) instance.timeswap_trade.Play (true, 0);

                if (edata.isUpgradingNow) instance.text_trade.text = Localizations.GetString(LocalizationEnum.item_upg_instant); else
                    instance.text_trade.text = Localizations.GetString(LocalizationEnum.gen_purchase);
			}else{
				instance.unavailableAlignScript.gameObject.SetActive(true);
				instance.unavailableCostText.text = _cost.ToString ("### ### ##0").Trim ();
				instance.unavailableAlignScript.Align();
            }
		} else {
			instance.button_buy.gameObject.SetActive (false);
		}
	}

	
}
