/*
 * Shows the details panel for one skill card: a two-part picture, level, condition, name,
 * description, and a trade button whose label and price follow the card's state. UpdateSkillState
 * stores the card in edata, loads its images when the card changes and fills every widget, with
 * SetCost handling the price area. Update then keeps the upgrade countdown current and restores
 * the picture's alpha when a press ends. Pressing a bought, unequipped card dims it. When
 * point_down_action is set, the card and its screen point are passed to that callback, which
 * OnFinishHiding clears along with edata.
 */
using UnityEngine;
using System;
using System.Text;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemSkillDeailsLayer : BaseLayer
{
	[SerializeField]
	public static ItemSkillDeailsLayer instance;

	[SerializeField]
	public RawImage img_back;
	[SerializeField]
	public ImageLoader imgLoader_main;
	[SerializeField]
	public ImageLoader imgLoader_bottom;
	[SerializeField]
	public UnityEngine.UI.Image img_border;
	[SerializeField]
	public UnityEngine.UI.Text text_condition_main;
	[SerializeField]
	public UnityEngine.UI.Text text_level;
	[SerializeField]
	public UnityEngine.UI.Button button_buy;

	[SerializeField]
	public UnityEngine.UI.Image img_cost_gold;
	[SerializeField]
	public UnityEngine.UI.Image img_cost_crystals;
	[SerializeField]
	public UnityEngine.UI.Text text_cost;
	[SerializeField]
	public UnityEngine.UI.Text text_trade;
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
	public UnityEngine.UI.Text text_condition2;

	public GraphicAligner cost_align;

	public EquipmentData edata;
	public ExtEvents pointer_hook;
	public static Action<EquipmentData, Vector2, PointerEventData> point_down_action;

	int current_upgrage_seconds;
	bool is_touched;
	
	protected override void Init()
	{
		instance = this;

		// Only cards that are already bought and not equipped react. The picture's world position
		// is converted to screen space through the canvas camera and multiplied by
		// SkillsSlotsLayer.shk before it is passed on.
		pointer_hook.onPointerDown = delegate(PointerEventData eventData) {
			if(!edata.isEquipped && edata.isAlreadyBurchased)
			{
					SetTouched();			
					if(point_down_action != null){
						Canvas canvas = MetaMenu.canvasRect.GetComponent<Canvas>();
						Vector2 ip = canvas.worldCamera.WorldToScreenPoint(img_back.rectTransform.position) * SkillsSlotsLayer.shk;
						point_down_action(edata, ip, eventData);
					}			
			}			
		};
	}
	
	/// <summary>
	/// Clears the background colour, the touch state and the texts, so a reopened layer shows
	/// nothing from the last card until UpdateSkillState runs.
	/// </summary>
	protected override void OnShow ()
	{
		instance.img_back.color = new Color(0,0,0,0);
		is_touched = false;
        text_caption.text = string.Empty;
        text_description.text = string.Empty;
        text_caption.text = string.Empty;
        text_condition1.text = string.Empty;
        text_condition2.text = string.Empty;
		OnResize();
	}

	protected override void OnResize()
	{
		text_trade.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_cost.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect (55, 65);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
		text_level.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
		text_condition_main.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
	}
	
	/// <summary>
	/// Once point_down_action is null, presses only dim the card until a callback is set again. The
	/// scroll returns to normalized (1, 1), which is the top on its vertical axis.
	/// </summary>
	protected override void OnFinishHiding ()
	{
		point_down_action = null;
		edata = null;
		description_scroll.normalizedPosition = Vector2.one;
	}
	
	public void OnTradeButton()
	{
		if (edata != null) {
            TradeOperation.StartTrade (edata);
		}
	}
	
	/// <summary>
	/// The countdown is rewritten only when the whole second changes. A touch ends on the first
	/// mouse-up anywhere. Unequipped cards then return to full alpha, and equipped ones keep the
	/// 0.5 from UpdateSkillState.
	/// </summary>
	void Update()
	{
		// Timer for Upgrade 
		if(edata != null && edata.isUpgradingNow) {            
			int sec = edata.remainSecondsToUpgrade;
            if(current_upgrage_seconds != sec) {
                current_upgrage_seconds = sec;
				UpdateTimerText();	
			}
		}
		
		if(is_touched && Input.GetMouseButtonUp(0)) {
			is_touched = false;	
			if(!edata.isEquipped) {
				imgLoader_main.SetSpriteAlpha (1.0f);
				imgLoader_bottom.SetSpriteAlpha (1.0f);
			}
		}
	}
	
	/// <summary>
	/// Beyond an upgrade running, this also needs secondsToUpgrade above zero. The price is then
	/// shown through SetCost with crystals.
	/// </summary>
	void UpdateTimerText()
	{
		if (edata != null && edata.isUpgradingNow && instance.edata.secondsToUpgrade > 0) {
			text_condition1.text = Localizations.GetString (LocalizationEnum.statics_upg) + " " + EquipmentMenu.ConvertSecondsToText (edata.remainSecondsToUpgrade);
			SetCost(edata.currentCost, false);
		}else{
			text_condition1.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Images reload only when a different card is passed in. A null argument refreshes the stored
	/// card. If no card is stored, the method returns before touching any widget.
	/// </summary>
	public static void UpdateSkillState(EquipmentData equip_data = null)
	{
        if (!IsDisplayed(instance)) return;

        if (equip_data != null && equip_data != instance.edata) {
            instance.edata = equip_data;
            SetMainImage(CardsCatalog.SkillNameById(instance.edata.itemId));
        }

        if (instance.edata == null) return;

				SetCost (instance.edata.currentCost, (instance.edata.costType == 0));
				instance.text_level.text = string.Empty + instance.edata.itemLevel + " " +  Localizations.GetString (LocalizationEnum._level).ToLower();
				instance.text_condition_main.text = instance.edata.GetLocalizedCondition ();
				instance.img_border.gameObject.SetActive (PlayerData.IsSkillActive (instance.edata.catalogIndex));
				instance.text_caption.text = instance.edata.GetLocalizedName ();
				instance.text_description.text = instance.edata.GetLocalizedDescriptionCombined ();
				instance.text_description.rectTransform.sizeDelta = new Vector2(0.0f, instance.text_description.preferredHeight);
			    // A card still being pressed keeps its dimmed alpha. Otherwise equipped cards show
			    // at 0.5 and others at 1.
			    if(!instance.is_touched) {
                    float alpha_value = (instance.edata.isEquipped ? 0.5f : 1.0f);
					instance.imgLoader_main.SetSpriteAlpha(alpha_value);
					instance.imgLoader_bottom.SetSpriteAlpha(alpha_value);
			    }
				
				// This first writes the full upgrade duration. Resetting current_upgrage_seconds
				// and calling Update at once replaces it with the remaining time when an upgrade
				// is running, without waiting for the next frame.
				if (instance.edata.isCanBeUpgraded && instance.edata.secondsToUpgrade > 0) {
					instance.text_condition1.text = Localizations.GetString (LocalizationEnum.statics_upg) + " " + EquipmentMenu.ConvertSecondsToText (instance.edata.secondsToUpgrade);
				} else {
					instance.text_condition1.text = string.Empty;
				}
                instance.current_upgrage_seconds = int.MinValue;
                instance.Update();
	}	

	/// <summary>
	/// The name gets a suffix for each layer: a name X loads X_1 on top and X_2 at the bottom.
	/// </summary>
	public static void SetMainImage(string image_name)
	{
        instance.imgLoader_main.imageName = image_name + "_1";
		instance.imgLoader_main.ShowImage (null);
        instance.imgLoader_bottom.imageName = image_name + "_2";
        instance.imgLoader_bottom.ShowImage(null);
	}

	public static void SetTouched()
	{
		instance.is_touched = true;
        instance.imgLoader_main.SetSpriteAlpha(0.5f);
        instance.imgLoader_bottom.SetSpriteAlpha(0.5f);
	}

	/// <summary>
	/// This flag is separate from the item layer's. The button is restyled only when affordability
	/// flips, so an affordable first price keeps the existing style.
	/// </summary>
	static bool is_cost_enought = true;

	public static void SetCost(int _cost, bool is_show_gold = true)
	{
		if (_cost > 0) {
			instance.button_buy.gameObject.SetActive (true);

			instance.text_cost.text = _cost.ToString ("### ### ##0").Trim ();
			
			instance.img_cost_gold.gameObject.SetActive (is_show_gold);
			instance.img_cost_crystals.gameObject.SetActive (!is_show_gold);
			
			instance.cost_align.Align ();
			
			int money_count = is_show_gold ? PlayerData.preferences.goldCount : PlayerData.preferences.crystallsCount;
			if (is_cost_enought != (_cost <= money_count)) {
				is_cost_enought = _cost <= money_count;
				if (_cost <= money_count) {
					instance.button_buy.GetComponent<WhiteButton> ().SetDefaultTextStyle (Color.white, Color.black, FontStyle.Normal);
				} else {
					instance.button_buy.GetComponent<WhiteButton> ().SetDefaultTextStyle (Color.red, Color.red, FontStyle.Bold);
				}
			}
			
            instance.timeswap_trade.Play(true, 0);
            // The label follows this priority: a running upgrade gives instant upgrade, a bought
            // card gives "equip" in lower case, and anything else gives purchase.
            if (instance.edata.isUpgradingNow) instance.text_trade.text = Localizations.GetString(LocalizationEnum.item_upg_instant); else
				if(instance.edata.isAlreadyBurchased) instance.text_trade.text = Localizations.GetString(LocalizationEnum.equip).ToLower(); else
                    instance.text_trade.text = Localizations.GetString(LocalizationEnum.gen_purchase);

			// The condition text sits at y 87 while the buy button is shown and at y 35 when it is
			// hidden.
			instance.text_condition_main.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,87);
		} else {
			instance.button_buy.gameObject.SetActive (false);
			instance.text_condition_main.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,35);
		}
	}

    /// <summary>
    /// The stored card is refreshed only after a successful trade of a Skill item. Other item types
    /// and failed trades leave the layer as it is.
    /// </summary>
    private static void TradeFinish(bool is_success, EquipmentData equip_data)
    {
        if (equip_data.itemType == ItemType.Skill && is_success)
        {
            UpdateSkillState();
        }
    }

}
