/*
 * Shows one shop skill entry. SetEquipmentData stores the item data, loads the images and calls
 * UpdateState, which fills in the name, level, condition, active border, price and timer text.
 * While the item is upgrading, Update polls the remaining seconds every frame. It refreshes the
 * timer and price only when that value changes. The buy button passes the stored data to
 * TradeOperation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

public class ShopSkillScrollElement : ScrollElement {
	
	public Image imgLoader_back_tile;
	public ImageLoader imgLoader_main;
	public Image img_border;
	public Button buy_button;
	public Text text_cost;
	
	public Image img_money_gold;
	public Image img_money_crystals;
	public Text text_level;
	public Text text_description;
	public Text text_upgrade_timer;
	public Text text_condition;
	public GraphicAligner cost_aligner;
	
	public EquipmentData edata;
	
	/// <summary>
	/// Last remaining-seconds value written to the timer; Update compares against it so the text
	/// and cost are rebuilt at most once per changed second rather than every frame.
	/// </summary>
	int current_upgrage_seconds = 0;

	//------------------------------------------------------------------------------------------
	public static ShopSkillScrollElement Create() {
		ShopSkillScrollElement ele = (ScrollElement.Create("ShopSkillScrollElement") as ShopSkillScrollElement);
		return ele;
	}
	
	void Update() {
		// edata is read with no null check, so SetEquipmentData must run before this element's
		// first frame.
		if(edata.isUpgradingNow) {
			int t = edata.remainSecondsToUpgrade;
			if(current_upgrage_seconds != t) {
				current_upgrage_seconds = t;
				UpdateTimerText();
			}
		}
	}
	
	void UpdateTimerText() {
		if (edata.isUpgradingNow) {
			text_upgrade_timer.text = EquipmentMenu.ConvertSecondsToText(edata.remainSecondsToUpgrade);
			// While upgrading, the cost is always drawn against the crystal balance with the
			// crystal icon, whatever costType holds.
			this.SetCost(edata.currentCost, false);
		}
		else {
			text_upgrade_timer.text = string.Empty;
		}
	}
	
	public void SetEquipmentData(EquipmentData _edata) {
		edata = _edata;
		SetImage(CardsCatalog.SkillNameById(edata.itemId));
		UpdateState();
	}
	
	public void UpdateState() {
		// Upper-cases the name and turns every space into a line break, so a two-word name shows
		// as two lines.
		SetDescription(edata.GetLocalizedName().ToUpper().Replace(" ", "\n"));
		SetLevel(edata.itemLevel);
		SetCondition(edata.GetLocalizedCondition());
		 
		img_border.gameObject.SetActive(PlayerData.IsSkillActive(edata.catalogIndex));
		// costType 0 selects gold; any other value selects crystals.
		SetCost(edata.currentCost, edata.costType == 0);
		UpdateTimerText();
	}
	
	//------------------------------------------------------------------------------------------
	public void SetImage(string _img) {
		Sprite sprLoader = Resources.Load <Sprite>("Images/skills/" + _img + "_3");
		imgLoader_back_tile.sprite = sprLoader;
		
		imgLoader_main.imageName = _img + "_1";
		imgLoader_main.ShowImage (delegate() {
		});
	}
	
	public void SetDescription(string _desc) {
		text_description.text = _desc;
	}
	
	public void SetLevel(int _level) {
		text_level.text = string.Empty + _level + " " + Localizations.GetString(LocalizationEnum.levellc).ToLower();
	}
	
	/// <summary>
	/// Zero or negative cost hides the buy button instead of showing a price.
	/// </summary>
	public void SetCost(int _cost, bool is_show_gold = true) {
		if (_cost > 0) {
			buy_button.gameObject.SetActive(true);
			
			int cost_money = is_show_gold ? PlayerData.preferences.goldCount : PlayerData.preferences.crystallsCount;
			// Groups digits in threes with spaces, e.g. 1234567 gives "1 234 567"; Trim drops the
			// leading literal spaces left when the number is short, e.g. for 500.
			text_cost.text = _cost.ToString("### ### ##0").Trim ();
			// Red bold text marks a price above the player's balance in the chosen currency;
			// otherwise the normal white style is used.
			if (_cost <= cost_money) {
				buy_button.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.white, Color.black, FontStyle.Normal);
			}
			else {
				buy_button.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.red, Color.red, FontStyle.Bold);
			}
			img_money_gold.gameObject.SetActive(is_show_gold);
			img_money_crystals.gameObject.SetActive(!is_show_gold);

			// Re-aligns the price row after the text width and the visible currency icon have
			// changed.
			cost_aligner.Align();
		}
		else {
			buy_button.gameObject.SetActive(false);
			// Without a price, the condition text is moved to a fixed position.
			text_condition.rectTransform.anchoredPosition = new Vector2(- 10f, 15f);
		}
	}
	
	public void SetCondition(string _cond) {
		text_condition.text = _cond;
	}

	public void OnTradeButton() {
		// Does nothing until data has been set.
		if (edata != null) {
			TradeOperation.StartTrade(edata);
		}
	}
}
