/*
 * Builds the shield shop page as a three-column scroll list that grows by one element for each
 * async-load call. It walks the shield catalog with a static index, then marks the layer loaded
 * and clears the load action. Row height follows the content width.
 */
using UnityEngine;

public class ShopSectionShieldsLayer:BaseLayer
{
	public static ScrollComponent scroll_component;
	/// <summary>
	/// Next catalog position to load. It is static, so Init resets it to 0 for each new layer.
	/// </summary>
	static int loaded_id = 0;
	
	static ShopSectionShieldsLayer instance = null;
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
		
		// Replaces the fixed 247 set above with a height derived from the current content width.
		SetScrollerElementHeight();
		scroll_component.async_load_act = ()=>{ ElementAsyncLoad(); };
		loaded_id = 0;
	}
	
	protected override void OnShow()
	{
		// The layer counts as loaded only after the last catalog entry has cleared the load
		// action.
		is_loaded = scroll_component.async_load_act==null;
		UpdateEquipmentState();
		GoogleAnalytics.SetScreen("shop_shield");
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
		// An entry whose lookup returns null adds no element but still advances the index, so the
		// loop always ends.
		EquipmentData edata = EquipmentData.DataForShield(ShieldCatalog.catalog[loaded_id].itemLevel);
		if(edata!=null)
		{
			ShopAmmunitionScrollElement element = ShopAmmunitionScrollElement.Create();
			element.SetEquipmentData(edata);
			element.is_unify_size = true;
			scroll_component.AddElement(element);
			if(IsDisplayed<ShopSectionShieldsLayer>())
			{
				BaseMenu menu = BaseMenu.current_menu;
				if(menu!=null && menu.loading_pool!=null)
				{
					menu.loading_pool.AddImageLoadersFrom(element.gameObject);
				}
			}
		}
		loaded_id++;
		if(loaded_id>=ShieldCatalog.catalog.Length)
		{
			MakeLayerLoaded();
			scroll_component.async_load_act = null;
		}
	}

	public static void UpdateEquipmentState(int armor_id = -1)
	{
		if(IsDisplayed(instance) && scroll_component!=null)
		{
			for(int i=0;i<scroll_component.elements.Count;i++)
			{
				ShopAmmunitionScrollElement element = scroll_component.elements[i] as ShopAmmunitionScrollElement;
				// The default negative id matches every element; any other id matches only
				// elements with that item id.
				if(armor_id<0 || element.edata.itemId==armor_id)
				{
					element.SetEquipmentData(null);
				}
			}
		}
		
	}
	
	void SetScrollerElementHeight()
	{
		float prop = 1;
		// Three columns share the width left after two column gaps. A width of 1000 with a span of
		// 20 gives (1000 - 40) / 3 = 320, and prop 1 makes each row as tall as a column is wide.
		float side_columns = (scroll_component.contentRect.rect.width - scroll_component.columns_span * 2f) / 3f;
		float element_height = side_columns * prop;

		scroll_component.row_height = element_height;
	}
}
