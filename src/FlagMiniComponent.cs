/*
 * Drives a compact flag that shows the player name, the form images, a tint taken from
 * AvatarComponent.flagColors by colorId, and an optional clan block. SetClanFlagData switches the
 * clan widgets and panel height and stores the data. UpdateContent then uses that data to decide
 * whether to refresh and recolour the clan parts, so it must run after SetClanFlagData. Text
 * colour is chosen from a fixed set of colour ids rather than by brightness.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagMiniComponent : MonoBehaviour
{
	public string playerName = string.Empty;

	public int flagFormId = 0;
	public int colorId = 0;
	public ImageLoader leftTiledPart;
	public ImageLoader rightTiledPart;
	public ImageLoader leftBottomPart;
	public ImageLoader rightBottomPart;
	public ImageLoader leftColoredBottomPart;
	public ImageLoader rightColoredBottomPart;
	public Image mainColoredPart;
	public Text playerNameText;
	
	public ImageLoader leftLine;
	public ImageLoader rightLine;
	public ClanFlagComponent clanFlagComponent;
	public Text clanNameText;
	/// <summary>
	/// Kept only so UpdateContent knows whether the clan parts exist.
	/// </summary>
	private ClanFlagData clanFlagData;
	
	/// <summary>
	/// Hides the panel and name, then has them follow the alpha of leftColoredBottomPart, so all
	/// three fade as one.
	/// </summary>
	void Awake()
	{
		var normalColor = mainColoredPart.color;
		normalColor.a = 0.0f;
		mainColoredPart.color = normalColor;
		
		normalColor = playerNameText.color;
		normalColor.a = 0.0f;
		playerNameText.color = normalColor;
		
		leftColoredBottomPart.onChangeAlphaEvent += delegate(float newAlpha) // alpha анимация для других частей
		{
			var newColor = mainColoredPart.color;
			newColor.a = newAlpha;
			mainColoredPart.color = newColor;
			
			newColor = playerNameText.color;
			newColor.a = newAlpha;
			playerNameText.color = newColor;
		};
	}
	
	/// <summary>
	/// With data, the panel is 160 tall to fit the clan name and emblem; without data it is 60. The
	/// emblem images are refreshed by UpdateContent, not here.
	/// </summary>
	public void SetClanFlagData(string clanName, ClanFlagData newFlagData)
	{
		clanFlagData = newFlagData;
		if(newFlagData != null)
		{
			mainColoredPart.rectTransform.sizeDelta = new Vector2(300, 160);
			clanNameText.gameObject.SetActive(true);
			clanNameText.text = clanName;
			clanFlagComponent.gameObject.SetActive(true);
			clanFlagComponent.flagData = newFlagData;
			leftLine.gameObject.SetActive(true);
			rightLine.gameObject.SetActive(true);
		}
		else
		{
			mainColoredPart.rectTransform.sizeDelta = new Vector2(300, 60);
			clanNameText.gameObject.SetActive(false);
			clanFlagComponent.gameObject.SetActive(false);
			leftLine.gameObject.SetActive(false);
			rightLine.gameObject.SetActive(false);
		}
	}
	
	public void UpdateContent()
	{
		if (playerNameText != null)
		{				
			playerNameText.text = playerName; 			
		}
		
		
		leftBottomPart.imageName = "flag_new_"+flagFormId.ToString();
		leftBottomPart.isShowImmediate = true;
		leftBottomPart.ShowImage(
			()=>
			{
				leftBottomPart.SetImageSize(1.0f);
			}
		);
		
		rightBottomPart.imageName = "flag_new_"+flagFormId.ToString();
		rightBottomPart.isShowImmediate = true;
		rightBottomPart.ShowImage(
			()=>{
				rightBottomPart.SetImageSize(1.0f);
			}
		);
		
		leftColoredBottomPart.imageName = "flag_new_back_"+flagFormId.ToString();
		leftColoredBottomPart.isShowImmediate = true;
		leftColoredBottomPart.ShowImage(
			()=>{
				leftColoredBottomPart.SetImageSize(1.0f);
			}
		);
		
		rightColoredBottomPart.imageName = "flag_new_back_"+flagFormId.ToString();
		rightColoredBottomPart.isShowImmediate = true;
		rightColoredBottomPart.ShowImage(
			()=>{
				rightColoredBottomPart.SetImageSize(1.0f);
			}
		);
		
		// Keeps the panel's current alpha so the fade from Awake is not reset.
		Color tmpColor = AvatarComponent.flagColors[colorId];
		tmpColor.a = mainColoredPart.color.a;
		mainColoredPart.color = tmpColor;
		
		leftColoredBottomPart.SetImageColor(AvatarComponent.flagColors[colorId]);
		rightColoredBottomPart.SetImageColor(AvatarComponent.flagColors[colorId]);

		// The emblem is refreshed only when clan data was set.
		if(clanFlagData != null)
		{
			clanFlagComponent.UpdateImages();
		}
		
		// Colour ids 0, 1 and 5 get black text; every other id gets white. The clan text and lines
		// are recoloured only while clan data is set.
		if(colorId == 0 || colorId == 1 || colorId == 5)
		{
			playerNameText.color = new Color(0.0f, 0.0f, 0.0f, playerNameText.color.a);
			if(clanFlagData != null)
			{
				clanNameText.color = Color.black;
				leftLine.SetImageColor(Color.black);
				rightLine.SetImageColor(Color.black);
			}
		}
		else
		{
			playerNameText.color = new Color(1.0f, 1.0f, 1.0f, playerNameText.color.a);
			if(clanFlagData != null)
			{
				clanNameText.color = Color.white;
				leftLine.SetImageColor(Color.white);
				rightLine.SetImageColor(Color.white);
			}
		}
	}
}
