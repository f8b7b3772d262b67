/*
 * One product row of the money shop and of the not-enough dialogs: holds the product and the row it
 * stands in, and shows its price.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyScrollElement : ScrollElement {

	public Text text_price;

	public PurchaseHelper.GamePurchases product;

	public static MoneyScrollElement Create() {
		MoneyScrollElement ele = (ScrollElement.Create("MoneyScrollElement") as MoneyScrollElement);
		return ele;
	}

	public void SetProductNRow(PurchaseHelper.GamePurchases _product, int _row) {
		product = _product;
		row = _row;
		UpdateState();
	}

	public void UpdateState() {
		text_price.text = PurchaseHelper.GetPriceString(product) + " " + PurchaseHelper.GetPurchaseCurrency(product);
	}
}
