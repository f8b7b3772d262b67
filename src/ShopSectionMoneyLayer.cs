/*
 * Money shop list: Init fills a four-column scroll once with battle, gold and crystal products,
 * each element given its part number as its row, and later shows only refresh prices and resize. A
 * selected element starts the purchase of its product.
 */
using UnityEngine;

/// <summary>
/// Money shop: one row of products per part, in the order battles, gold, crystals.
/// </summary>
public class ShopSectionMoneyLayer : BaseLayer {

	public static ScrollComponent scroll_component;
	static ShopSectionMoneyLayer instance = null;

	protected override void Init () {
		instance = this;
		scroll_component = LoadComponent<ScrollComponent> (null, null);
		// Four columns, matching the division by 4 in OnResize.
		scroll_component.Init (4);
		scroll_component.row_height = 247f;
		scroll_component.columns_span = 20;
		scroll_component.rows_span = 20;
		scroll_component.SetModeAuto (false);
		scroll_component.SetIndent(new Vector4(140,140,0,0));
		scroll_component.select_action = OnSelectStartTrade;

		AddPart (CurrencyCatalog.order_battles, 0);
		AddPart (CurrencyCatalog.order_gold, 1);
		AddPart (CurrencyCatalog.order_crystals, 2);
	}

	void AddPart(PurchaseHelper.GamePurchases[] products, int part) {
		for (int i = 0; i < products.Length; i++) {
			MoneyScrollElement curEl = MoneyScrollElement.Create ();
			curEl.SetProductNRow (products [i], part);
			curEl.is_unify_size = true;
			scroll_component.AddElement (curEl);
		}
	}

	protected override void OnShow () {
		UpdateUIContent ();
		this.OnResize ();
		GoogleAnalytics.SetScreen("shop_money");
	}

	protected override void OnResize () {
		if (IsDisplayed (instance) && scroll_component != null) {
				// Rows are as tall as one column is wide: content width minus three gaps, split
				// four ways; at 1000 wide, (1000 - 60) / 4 = 235.
				scroll_component.row_height = (scroll_component.contentRect.rect.width - scroll_component.columns_span * 3) / 4;
			for (int i = 0; i < scroll_component.elements.Count; i++) {
				scroll_component.elements [i].SetSize (new Vector2 (-scroll_component.columns_span, scroll_component.row_height));
			}
			scroll_component.UpdatecontentSize ();
		}
	}

	public static void UpdateUIContent() {
		if (IsDisplayed (instance) && scroll_component != null) {
			// AddPart puts only MoneyScrollElement rows in this scroll, so the cast below holds.
			for (int i = 0; i < scroll_component.elements.Count; i++) {
				(scroll_component.elements [i] as MoneyScrollElement).UpdateState ();
			}
		}
	}

	/// <summary>
	/// part is 0 for battles, 1 for gold and 2 for crystals.
	/// </summary>
	public static void ScrollToPart(int part) {
		if (scroll_component != null) {
			// AddPart gave each element of a part that part number as its row, so the part number
			// doubles as the row to scroll to.
			scroll_component.ScrollToRow (part);
		}
	}

	public static void OnSelectStartTrade(ScrollElement element) {
		if (element != null) {
			PurchaseHelper.ShopMakePurchase ((element as MoneyScrollElement).product);
		}
	}
}
