/*
 * Shop tab of swords in a three-column grid, built the same way as the skills tab. Init sets up
 * the static scroll component and gives it ElementAsyncLoad as async_load_act, and each call of
 * that action handles one WeaponCatalog entry. When loaded_id reaches the catalog's length, the
 * layer is marked loaded and the action cleared, which OnShow reads as finished loading. Resizing
 * and state updates run only while this layer is displayed.
 */
using UnityEngine;

public class ShopSectionSwordsLayer : BaseLayer {

	public static ScrollComponent scroll_component;
	static ShopSectionSwordsLayer instance = null;
	/// <summary>
	/// Shared by every instance; Init resets it to 0.
	/// </summary>
	private static int loaded_id = 0;

	protected override void Init () {
		instance = this;
		scroll_component = LoadComponent<ScrollComponent> (null, null);
		scroll_component.Init (3);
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
		// The sword data is looked up by the catalog entry's itemLevel, not by its index; a null
		// result adds no element, but loaded_id still advances.
		EquipmentData ed = EquipmentData.DataForSword (WeaponCatalog.catalog [loaded_id].itemLevel);
		if (ed != null) {
			ShopAmmunitionScrollElement curEl = ShopAmmunitionScrollElement.Create ();
			curEl.SetEquipmentData (ed);
			curEl.is_unify_size = true;
			scroll_component.AddElement (curEl);
			if (IsDisplayed<ShopSectionSwordsLayer> ()) {
				if (BaseMenu.current_menu != null && BaseMenu.current_menu.loading_pool != null) {
					BaseMenu.current_menu.loading_pool.AddImageLoadersFrom (curEl.gameObject);
				}
			}
		}
		loaded_id++;
		if (loaded_id >= WeaponCatalog.catalog.Length) {
			MakeLayerLoaded ();
			scroll_component.async_load_act = null;
		}
	}

	public static void UpdateEquipmentState(int sword_id = -1){
		if (IsDisplayed (instance) && scroll_component != null) {
			for (int i = 0; i < scroll_component.elements.Count; i++) {
				ShopAmmunitionScrollElement curEl = scroll_component.elements [i] as ShopAmmunitionScrollElement;
				// A negative sword_id, the default, selects every element; SetEquipmentData is
				// called with null on each selected one.
				if (sword_id < 0 || curEl.edata.itemId == sword_id)
					curEl.SetEquipmentData (null);
			}
		}
	}

	private void SetScrollerElementHeight(){
		float scaleRatio = 1f;
		// Same sizing as the skills tab: the content width less two 20-unit gaps, split in three,
		// gives both the card width and the row height.
		float cardsWidth = (scroll_component.contentRect.rect.width - scroll_component.columns_span * 2) / 3;
		float cardsHeight = cardsWidth * scaleRatio;
		scroll_component.row_height = cardsHeight;
	}
}
