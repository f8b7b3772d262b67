/*
 * Shows one shop card for a sword, shield, armor or skin. SetEquipmentData stores the item data (a
 * null keeps the stored data and only refreshes) and fills the image, background, name, level,
 * price and upgrade timer. The buy button passes the stored data to TradeOperation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopAmmunitionScrollElement : ScrollElement {

	public Image img_background;
	public ImageLoader imgLoader_main;
	public Image img_border;
	public Button buy_button;
	public Text text_cost;

	public Image img_money_gold;
	public Image img_money_crystals;
	public Text text_level;
	public Text text_description;
	public Text text_upgrade_timer;
	public GraphicAligner cost_aligner;

	public EquipmentData edata;

	/// <summary>
	/// Last remaining-seconds value shown; Update redraws only when the count changes, so the text
	/// is rebuilt roughly once a second, not every frame.
	/// </summary>
	int current_upgrage_seconds = 0;

	public static ShopAmmunitionScrollElement Create() {
		ShopAmmunitionScrollElement ele = (ScrollElement.Create("ShopAmmunitionScrollElement") as ShopAmmunitionScrollElement);
		return ele;
	}

	void Update() {
		if(edata != null && edata.isUpgradingNow) {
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
			// While an upgrade runs, the cost is redrawn as crystals whatever costType says;
			// UpdateState sets the costType cost first, then this call replaces it.
			this.SetCost(edata.currentCost, false);
		}
		else {
			text_upgrade_timer.text = string.Empty;
		}
	}

	/// <summary>
	/// A null argument keeps the stored edata and only refreshes, so the first call needs real
	/// data, since UpdateState reads edata.
	/// </summary>
	public void SetEquipmentData(EquipmentData _edata) {
		if (_edata != null) {
			edata = _edata;
			imgLoader_main.ShowFromBSprite(edata.BSpriteForFullImage());
		}
		UpdateState();
	}

	public void UpdateState() {
		img_background.material = edata.GradientMaterialForBG();
		img_background.color = edata.ColorForBG();
		text_description.text = edata.GetLocalizedName().ToUpper();
		text_level.text = string.Empty + edata.itemLevel + " " + Localizations.GetString(LocalizationEnum.levellc).ToLower();
		img_border.gameObject.SetActive(edata.isEquipped);
		SetCost(edata.currentCost, edata.costType == 0);
		UpdateTimerText();
	}

	public void SetCost(int _cost, bool is_show_gold = true) {
		if (_cost > 0) {
			buy_button.gameObject.SetActive(true);

			// Affordability is checked against the same currency whose icon is switched on below.
			int cost_money = is_show_gold ? PlayerData.preferences.goldCount : PlayerData.preferences.crystallsCount;
			// Spaces in the format are literal separators: 1234567 gives "1 234 567", while 12345
			// gives " 12 345", whose leading space Trim removes.
			text_cost.text = _cost.ToString("### ### ##0").Trim ();
			// An unaffordable price turns the text red and bold; the button stays active either
			// way.
			if (_cost <= cost_money) {
				buy_button.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.white, Color.black, FontStyle.Normal);
			}
			else {
				buy_button.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.red, Color.red, FontStyle.Bold);
			}
			img_money_gold.gameObject.SetActive(is_show_gold);
			img_money_crystals.gameObject.SetActive(!is_show_gold);

			// Alignment runs after the text and icon change, since the text's preferred width sets
			// its place.
			cost_aligner.Align();
		}
		else {
			// At zero or below, the price text and icons keep their old values; only the button is
			// hidden.
			buy_button.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing until SetEquipmentData has stored data.
	/// </summary>
	public void OnTradeButton() {
		if (edata != null) {
			TradeOperation.StartTrade(edata);
		}
	}
}
