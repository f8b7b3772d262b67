/*
 * Builds the skin shop page as a three-column scroll list that grows by one element for each
 * async-load call. It passes a static index straight to the skin lookup until it reaches the skin
 * catalog's length, then marks the layer loaded.
 */
using UnityEngine;

public class ShopSectionSkinsLayer:BaseLayer
{
	public static ScrollComponent scroll_component;
	/// <summary>
	/// Next skin index to load. It is static, so Init resets it to 0.
	/// </summary>
	static int loaded_id = 0;
	
	static ShopSectionSkinsLayer instance = null;
	protected override void Init()
	{
		instance = this;
		
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(3);
		scroll_component.row_height = 247;
		scroll_component.columns_span = 20f;
		scroll_component.rows_span = 20f;
		scroll_component.SetModeAuto(false);
		scroll_component.SetIndent(new Vector4(140f, 140f, 0f, 0f));
		
		SetScrollerElementHeight();
		scroll_component.async_load_act = ()=>{ ElementAsyncLoad(); };
		loaded_id = 0;
	}
	
	protected override void OnShow()
	{
		// The layer is loaded only once the load action has been cleared after the final catalog
		// index.
		is_loaded = scroll_component.async_load_act==null;
		UpdateSkinsState();
		// Recomputes row and element sizes each time the layer is shown, not only when the screen
		// size changes.
		this.OnResize();
		GoogleAnalytics.SetScreen("shop_skins");
	}

	protected override void OnResize()
	{
		if(IsDisplayed(instance) && scroll_component != null)
		{
			SetScrollerElementHeight();
			
			for(int i=0;i<scroll_component.elements.Count;i++)
			{
				ShopAmmunitionScrollElement element = scroll_component.elements[i] as ShopAmmunitionScrollElement;
				element.SetSize(new Vector2(-scroll_component.columns_span, scroll_component.row_height));
			}
			
			scroll_component.UpdatecontentSize();
		}
		
	}

	void ElementAsyncLoad()
	{
		// A null result skips the element but still advances the index.
		EquipmentData edata = EquipmentData.DataForSkin(loaded_id);
		if(edata!=null)
		{
			ShopAmmunitionScrollElement element = ShopAmmunitionScrollElement.Create();
			element.SetEquipmentData(edata);
			element.is_unify_size = true;
			scroll_component.AddElement(element);
			if(IsDisplayed<ShopSectionSkinsLayer>())
			{
				BaseMenu menu = BaseMenu.current_menu;
				if(menu!=null && menu.loading_pool!=null)
				{
					menu.loading_pool.AddImageLoadersFrom(element.gameObject);
				}
			}
		}
		loaded_id++;
		if(loaded_id>=SkinCatalog.catalog.Length)
		{
			MakeLayerLoaded();
			scroll_component.async_load_act = null;
		}
	}

	public static void UpdateSkinsState(int skin_id = -1)
	{
		if(IsDisplayed(instance) && scroll_component!=null)
		{
			for(int i=0;i<scroll_component.elements.Count;i++)
			{
				ShopAmmunitionScrollElement element = scroll_component.elements[i] as ShopAmmunitionScrollElement;
				// The default negative id refreshes every element; any other id refreshes only the
				// matching skin.
				if(skin_id<0 || element.edata.itemId==skin_id)
				{
					element.SetEquipmentData(null);
				}
			}
		}
		
	}
	
	void SetScrollerElementHeight()
	{
		float prop = 1;
		// Width 1000 with a span of 20 gives (1000 - 40) / 3 = 320 per column, and rows are made
		// square.
		float side_columns = (scroll_component.contentRect.rect.width - scroll_component.columns_span * 2f) / 3f;
		float element_height = side_columns * prop;

		scroll_component.row_height = element_height;
	}
}
