/*
 * Lists achievements in a one-column scroll view, with a caption that moves with the scroll
 * position. The static achievements_sources and is_other_player must be set before the layer is
 * shown. The static instance and scroll_component let UpdateAchievementsState refresh the entries
 * from outside while the layer is displayed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileStatsAchievementsLayer : BaseLayer
{
    public static ScrollComponent scroll_component;

    public RectTransform caption_rect;
    public Image img_caption;
    public Text text_caption;
	
    public static AchievementEntity[] achievements_sources;
    public static bool is_other_player;

    public static ProfileStatsAchievementsLayer instance = null;

    protected override void Init()
    {
        instance = this;

        scroll_component = LoadComponent<ScrollComponent>();
        scroll_component.Init();
        scroll_component.SetColumnCount(1);
        scroll_component.SetModeAuto(false);
        scroll_component.SetIndent(new Vector4(0, 0, 20, 0));
        scroll_component.change_value_action = delegate(float val){
        	// Negative values are clamped to 0, so the caption's y never goes negative.
        	if(val < 0) {	
            	val = 0;
			}
            caption_rect.anchoredPosition = new Vector2(0, val);
        };

        caption_rect.SetParent(scroll_component.scroll.GetComponent<RectTransform>(), false);
		
        // add caption
        ScrollElement element = ScrollElement.CreateEmpty<ScrollElement>(caption_rect.sizeDelta.y);
        // This empty element reserves the caption's height, so achievement elements start at index
        // 1.
        scroll_component.AddElement(element);
        
        // add achievements
        for (int i = 0; i < AchievementsCatalog.shapes.Length; ++i)
        {
            AchievementScrollElement e = AchievementScrollElement.Create();
            scroll_component.AddElement(e);
        }
    }

    protected override void OnShow()
    {
    	// Source i goes to elements[i + 1] because index 0 is the caption spacer, so
    	// achievements_sources must not be longer than AchievementsCatalog.shapes.
    	for (int i = 0; i < achievements_sources.Length; ++i)
    	{
    		(scroll_component.elements[i + 1] as AchievementScrollElement).UpdateContent(achievements_sources[i], is_other_player);
    	}
		scroll_component.UpdatecontentSize();
        
        UpdateAchievementsState();

        OnResize();

        GoogleAnalytics.SetScreen("achievements");
    }

    protected override void OnResize()
    {
        text_caption.fontSize = DynamicFont.GetFontSizeByAspect(70, 75);

        for (int i = 0; i < scroll_component.elements.Count; ++i)
        {
            scroll_component.elements[i].Resize();
        }
    }

    public static void UpdateAchievementsState()
    {
        if (IsDisplayed(instance))
        {
            for (int i = 0; i < scroll_component.elements.Count; ++i)
            {
                // The type check skips the caption spacer, and each achievement element is
                // refreshed with a null source and the current is_other_player flag.
                if (scroll_component.elements[i] is AchievementScrollElement)
                {
                    AchievementScrollElement element = scroll_component.elements[i] as AchievementScrollElement;
                    bool others = is_other_player;
                    element.UpdateContent(null, others);
                }
            }
        }
    }
}
