/*
 * Shop tab listing one scroll element per skill in a three-column grid. Init sets up the static
 * scroll component and gives it ElementAsyncLoad as async_load_act, so each call of that action
 * turns at most one card catalog index into a ShopSkillScrollElement. When loaded_id passes the
 * catalog's end, the layer is marked loaded and the action is cleared, which OnShow reads as
 * finished loading. OnResize and UpdateSkillState act only while this layer's instance is
 * displayed.
 */
using UnityEngine;

public class ShopSectionSkillsLayer : BaseLayer {

	public static ScrollComponent scroll_component;
	static ShopSectionSkillsLayer instance = null;
	/// <summary>
	/// Next card catalog index to load; static, so it is shared by every instance and reset by
	/// Init.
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
		// Loading counts as finished only once ElementAsyncLoad has set async_load_act to null
		// after the last catalog index.
		is_loaded = scroll_component.async_load_act == null;
		UpdateSkillState ();
		this.OnResize ();
		GoogleAnalytics.SetScreen("shop_skills");
	}

	protected override void OnResize () {
		if (IsDisplayed (instance) && scroll_component != null) {
			SetScrollerElementHeight ();
			for (int i = 0; i < scroll_component.elements.Count; i++) {
				ShopSkillScrollElement curEl = scroll_component.elements [i] as ShopSkillScrollElement;
				curEl.SetSize (new Vector2 (-scroll_component.columns_span, scroll_component.row_height));
			}
			scroll_component.UpdatecontentSize ();
		}
	}

	private void ElementAsyncLoad(){
		// Skills are listed by card index, which is also the skill's catalog index; the catalog's gaps hold no levels.
		if (CardsCatalog.cards [loaded_id].levels != null) {
			EquipmentData ed = EquipmentData.DataForSkill (loaded_id);
			ShopSkillScrollElement curEl = ShopSkillScrollElement.Create ();
			curEl.SetEquipmentData (ed);
			curEl.is_unify_size = true;
			scroll_component.AddElement (curEl);
			// Image loaders are handed to the menu's loading pool only while this layer is shown
			// and a pool exists; elements added while hidden skip this.
			if (IsDisplayed<ShopSectionSkillsLayer> ()) {
				if (BaseMenu.current_menu != null && BaseMenu.current_menu.loading_pool != null) {
					BaseMenu.current_menu.loading_pool.AddImageLoadersFrom (curEl.gameObject);
				}
			}
		}
		loaded_id++;
		// With 12 catalog cards, the call that handles index 11 makes loaded_id 12 and ends the
		// loading.
		if (loaded_id >= CardsCatalog.cards.Length) {
			MakeLayerLoaded ();
			scroll_component.async_load_act = null;
		}
	}

	public static void UpdateSkillState(int skill_id = -1){
		if (IsDisplayed (instance) && scroll_component != null) {
			for (int i = 0; i < scroll_component.elements.Count; i++) {
				ShopSkillScrollElement curEl = scroll_component.elements [i] as ShopSkillScrollElement;
				// A negative skill_id, the default, refreshes every element; otherwise only the
				// one whose itemId matches.
				if (skill_id < 0 || curEl.edata.itemId == skill_id)
					curEl.UpdateState ();
			}
		}
	}

	private void SetScrollerElementHeight(){
		float scaleRatio = 1f;
		// Three cards share the content width less two column gaps: a 680-wide content rect gives
		// (680 - 40) / 3 = 213.3, and the 1:1 ratio makes each row that tall too.
		float cardsWidth = (scroll_component.contentRect.rect.width - scroll_component.columns_span * 2) / 3;
		float cardsHeight = cardsWidth * scaleRatio;
		scroll_component.row_height = cardsHeight;
	}
}
