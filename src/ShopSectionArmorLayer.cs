/*
 * Fills a three-across scrolling grid with one armor card per ArmorCatalog entry. The scroll
 * component calls async_load_act, and each call adds at most one card. After the last entry the
 * layer is marked loaded and the callback is cleared, so OnShow can tell whether loading has
 * finished. Card height follows the content width, and UpdateEquipmentState refreshes existing
 * cards.
 */
using UnityEngine;

public class ShopSectionArmorLayer : BaseLayer {

	public static ScrollComponent scroll_component;
	static ShopSectionArmorLayer instance = null;
	/// <summary>
	/// Index of the next ArmorCatalog entry for ElementAsyncLoad; it is reset to zero in Init.
	/// </summary>
	private static int loaded_id = 0;

	protected override void Init () {
		instance = this;
		scroll_component = LoadComponent<ScrollComponent> (null, null);
		scroll_component.Init (3);
		// This value is overwritten straight away by SetScrollerElementHeight a few lines below.
		scroll_component.row_height = 247f;
		scroll_component.columns_span = 20;
		scroll_component.rows_span = 20;
		scroll_component.SetModeAuto (false);
		scroll_component.SetIndent(new Vector4(140,140,0,0));
		SetScrollerElementHeight ();
		scroll_component.async_load_act = ()=>{
			ElementAsyncLoad();
		};
		
		loaded_id = 0;
	}

	protected override void OnShow () {
		// This is true only once every catalog entry has been processed and the callback has been
		// set to null.
		is_loaded = scroll_component.async_load_act == null;
		UpdateEquipmentState ();
		this.OnResize ();
	}

	protected override void OnResize () {
		if (IsDisplayed (instance) && scroll_component != null) {
			SetScrollerElementHeight ();
			for (int i = 0; i < scroll_component.elements.Count; i++) {
				ShopAmmunitionScrollElement curEl = scroll_component.elements [i] as ShopAmmunitionScrollElement;
				curEl.SetSize (new Vector2 (-scroll_component.columns_span, scroll_component.row_height));
			}
			scroll_component.UpdatecontentSize ();
		}
	}
	private void ElementAsyncLoad(){
		// When no data comes back, no card is added, but loaded_id still advances, so the end of
		// the catalog is always reached.
		EquipmentData ed = EquipmentData.DataForArmor (ArmorCatalog.catalog [loaded_id].itemLevel, 0);
		if (ed != null) {
			ShopAmmunitionScrollElement curEl = ShopAmmunitionScrollElement.Create ();
			curEl.SetEquipmentData (ed);
			curEl.is_unify_size = true;
			scroll_component.AddElement (curEl);
			if (IsDisplayed<ShopSectionArmorLayer> ()) {
				// Image loaders are registered only while this layer is displayed and the current
				// menu has a loading pool.
				if (BaseMenu.current_menu != null && BaseMenu.current_menu.loading_pool != null) {
					BaseMenu.current_menu.loading_pool.AddImageLoadersFrom (curEl.gameObject);
				}
			}
				
		}
		loaded_id++;
		if (loaded_id >= ArmorCatalog.catalog.Length) {
			MakeLayerLoaded ();
			scroll_component.async_load_act = null;
		}
	}

	/// <summary>
	/// With the default of -1, every card gets SetEquipmentData(null). Otherwise only the cards
	/// whose itemId equals armor_id do.
	/// </summary>
	public static void UpdateEquipmentState(int armor_id = -1){
		if (IsDisplayed (instance) && scroll_component != null) {
			for (int i = 0; i < scroll_component.elements.Count; i++) {
				ShopAmmunitionScrollElement curEl = scroll_component.elements [i] as ShopAmmunitionScrollElement;
				if (armor_id < 0 || curEl.edata.itemId == armor_id)
					curEl.SetEquipmentData (null);
			}
		}
	}

	private void SetScrollerElementHeight(){
		float scaleRatio = 1f;
		// Worked example: a content width of 700 with columns_span 20 gives (700 − 40) / 3 = 220.
		// Because scaleRatio is 1, the cards are square, so row_height is 220.
		float cardsWidth = (scroll_component.contentRect.rect.width - scroll_component.columns_span * 2) / 3;
		float cardsHeight = cardsWidth * scaleRatio;
		scroll_component.row_height = cardsHeight;
	}
}
