/*
 * Shows the player's current title image and ribbon, with a scrolling list of rows for title ids 2
 * through 11 below them. The header follows the scroll, and hiding releases the TitlesAnimals
 * asset.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileStatsTitleLayer : BaseLayer
{
	public RectTransform scrolledContentTransform;
	public RectTransform topContentTransform;
	public RectTransform gridContentTransform;
	
	public ImageLoader titleImage;
	public TitleRibbon ribbonComponent;
	public Text titleCaption;
	
	private TitlesDetailRowComponent[] rowScripts;
	
	protected override void Init()
	{
		// Starts at 295 for the header and grows by 194 per row, ending at 295 + 10 × 194 = 2235.
		scrolledContentTransform.sizeDelta = new Vector2(0, 295f);
		
		
		rowScripts = new TitlesDetailRowComponent[10];
		// Rows are stacked 194 units apart from the grid's top, so title id 5 sits at y = -582.
		for(int i = 2; i < 12; i++)
		{
			GameObject go = MonoBehaviour.Instantiate(Resources.Load("Prefabs/Components/TitlesDetailRowComponent")) as GameObject;
			go.transform.SetParent(gridContentTransform, false);
			
			((RectTransform)go.transform).anchoredPosition = new Vector2(0, -194 *(i - 2));
			
			rowScripts[i - 2] = go.GetComponent<TitlesDetailRowComponent>();
			rowScripts[i - 2].titleId = i;
			
			
			scrolledContentTransform.sizeDelta += new Vector2(0, 194f);
		}
	}
	
	protected override void OnShow()
	{
		for(int i = 0; i < rowScripts.Length; i++)
			rowScripts[i].UpdateRow();

		// Image names are one below the level, so level 5 loads title_4.
		titleImage.imageName = "title_" + (PlayerData.preferences.level - 1);

		titleImage.ShowImage(delegate
        {
            titleImage.SetImageSize(1.0f);
        });

        ribbonComponent.titleId = PlayerData.preferences.level;
        ribbonComponent.UpdateImages();

        OnResize();
	}

    protected override void OnFinishHiding()
    {
        BundleSprite.RemoveAsset("TitlesAnimals");
    }

    void Update()
    {
        // Keeps the top content at the scroll's y while that value is positive, and pins it at 0
        // otherwise.
        if (scrolledContentTransform.anchoredPosition.y > 0)
            topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x,
                scrolledContentTransform.anchoredPosition.y);
        else
            topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x,
                0);
    }


    protected override void OnResize()
    {
        titleCaption.fontSize = DynamicFont.GetFontSizeByAspect(70, 75);

        for (int i = 0; i < rowScripts.Length; ++i)
        {
            rowScripts[i].Resize();
        }
    }
}
