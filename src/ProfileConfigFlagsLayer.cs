/*
 * Lets the player pick a flag shape and one of ten fixed colors, stores both in
 * PlayerData.preferences and mirrors them on PlayerModelLayer's miniflag. OnFlagFormSelect redraws
 * every flag button, lighting the chosen one and dimming the rest. A color pick reruns it with the
 * current shape, and the preferences are sent to the server when hiding finishes.
 */
using UnityEngine;

public class ProfileConfigFlagsLayer : BaseLayer
{
	public ColorSelectorComponent colorComponent;
	public RectTransform flagLightTransform;
	public RectTransform[] buttonTransforms;
	
	public ImageLoader[] flagBackImages;
	public ImageLoader[] flagFrontImages;

	
	private int currentSelectedFlag = 0;
	
	/// <summary>
	/// The picker and the flag tinting share this array, and preferences.flagColor indexes into it,
	/// so the color must stay in the range 0 to 9.
	/// </summary>
	private static ColorsMeta.PickerColor[] flagColors = new ColorsMeta.PickerColor[]
	{
		new ColorsMeta.PickerColor(0, new Color(250f/255f, 128f/255f, 153f/255f)),
		new ColorsMeta.PickerColor(0, new Color(255f/255f, 255f/255f, 255f/255f)),
		new ColorsMeta.PickerColor(0, new Color(39f/255f, 39f/255f, 39f/255f)),
		new ColorsMeta.PickerColor(0, new Color(181f/255f, 18f/255f, 19f/255f)),
		new ColorsMeta.PickerColor(0, new Color(255f/255f, 100f/255f, 0f/255f)),
		new ColorsMeta.PickerColor(0, new Color(233f/255f, 215f/255f, 70f/255f)),
		new ColorsMeta.PickerColor(0, new Color(17f/255f, 133f/255f, 26f/255f)),
		new ColorsMeta.PickerColor(0, new Color(0f/255f, 175f/255f, 196f/255f)),
		new ColorsMeta.PickerColor(0, new Color(0f/255f, 40f/255f, 100f/255f)),
		new ColorsMeta.PickerColor(0, new Color(112f/255f, 0f/255f, 164f/255f))
	};
	
	
	protected override void Init()
	{
	}
	
	protected override void OnShow()
	{
		colorComponent.SetColors(flagColors);
		colorComponent.SelectColor(PlayerData.preferences.flagColor);
		
		OnFlagFormSelect(PlayerData.preferences.flagId);
	}

	protected override void OnFinishHiding() 
	{
		PlayerData.preferences.SendCharacterInfo(new ServerResponseDelegate(delegate(string response) { }));
	}

	public void OnFlagColorSelect(int colorId)
	{
		PlayerData.preferences.flagColor = colorId;
		
		OnFlagFormSelect(currentSelectedFlag);

		PlayerModelLayer.instance.miniflag.colorId = PlayerData.preferences.flagColor;
		PlayerModelLayer.instance.miniflag.UpdateContent();
	}
	
	
	public void OnFlagFormSelect(int formIndex)
	{
		currentSelectedFlag = formIndex;
		PlayerData.preferences.flagId = formIndex;
		
		// buttonTransforms needs an entry for every formIndex, and flagFrontImages must be at
		// least as long as flagBackImages.
		flagLightTransform.anchoredPosition = buttonTransforms[formIndex].anchoredPosition;
		
		for(int i = 0; i < flagBackImages.Length; i++)
		{
			Color c =  flagColors[PlayerData.preferences.flagColor].innerColor;
			
			// Unselected flags are drawn at 88/255, about 35% brightness, and the selected flag at
			// full brightness.
			if(i != formIndex)	
			SetFlagColor(i, c, 88f/255f);	
			else
			SetFlagColor(i, c, 255f/255f);
		}
		
		PlayerModelLayer.instance.miniflag.flagFormId = formIndex;
		PlayerModelLayer.instance.miniflag.UpdateContent();
	}
	
	void SetFlagColor(int flagIndex, Color color, float multiplier)
	{
		// Only RGB is scaled and alpha is kept, so a dimmed channel of 200/255 becomes about
		// 69/255. The front image uses white with the same scale, so it turns gray instead of
		// taking the flag color.
		Color c = color;
		c.r *= multiplier;
		c.g *= multiplier;
		c.b *= multiplier;
		flagBackImages[flagIndex].SetImageColor(c);
		
		c = Color.white;
		c.r *= multiplier;
		c.g *= multiplier;
		c.b *= multiplier;
		flagFrontImages[flagIndex].SetImageColor(c);
	}
}
