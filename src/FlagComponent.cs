/*
 * Builds and drives a player flag panel from its public fields. UpdateContent pushes the name,
 * colour, title, avatar, flag form and clan state into the child components. The score properties
 * keep their values only in their Text labels. Clicking calls Expand or Collapse, which chain
 * Timer callbacks: one step resizes the coloured part and the collider, and another fades the
 * renderers of the expanded content. The start/end fields carry each step's range, and
 * isExpandAnimationPlaying blocks a second toggle until the chain ends.
 */
using UnityEngine;

using UnityEngine.UI;

public class FlagComponent : MonoBehaviour
{
	public bool is_male = true;
	public int titleId;
	public int _colorId;
	/// <summary>
	/// The setter also looks up color_rgb in AvatarComponent.flagColors, so the value must be a
	/// valid index. Nothing is redrawn until UpdateFlagColor or UpdateContent runs. Writing
	/// _colorId directly skips the colour lookup.
	/// </summary>
	public int colorId
	{
		get
		{
			return _colorId;
		}
		set
		{
			_colorId = value;
			color_rgb = AvatarComponent.flagColors[_colorId];
		}
	}

	/// <summary>
	/// The stat properties have no backing field, because the label text is the storage. Each
	/// getter therefore throws unless its label holds a plain integer, and an empty label throws
	/// too.
	/// </summary>
	public int AllScore
	{
		get
		{
			return int.Parse(allScoreScript.text);
		}
		set
		{
			allScoreScript.text = value.ToString();
		}
	}
	public int AllWins
	{
		get
		{
			return int.Parse(allWinsScript.text);
		}
		set
		{
			allWinsScript.text = value.ToString();
		}
	}
	public int AllBattles
	{
		get
		{
			return int.Parse(allBattlesScript.text);
		}
		set
		{
			allBattlesScript.text = value.ToString();
		}
	}
	
	public int ScorePerTitle
	{
		get
		{
			return int.Parse(scorePerTitleScript.text);
		}
		set
		{
			scorePerTitleScript.text = value.ToString();
		}
	}
	public int WinsPerTitle
	{
		get
		{
			return int.Parse(winsPerTitleScript.text);
		}
		set
		{
			winsPerTitleScript.text = value.ToString();
		}
	}
	public int BattlesPerTitle
	{
		get
		{
			return int.Parse(battlesPerTitleScript.text);
		}
		set
		{
			battlesPerTitleScript.text = value.ToString();
		}
	}
	
	public Color32 color_rgb;
	
	public int flagFormId;
		
	public AvatarData avatarData;
	
	public string playerName;

	public bool isLeftSidedAvatar = true;

	public bool isMonsterFlag;

	public bool isFlagClickable = true;

	public bool isExpanded = false;

	public bool isNeedUpdateAtStart = true;
	public float maxHeight = 780.0f;

	public ImageLoader leftTiledPart;
	public ImageLoader rightTiledPart;
	public ImageLoader leftBottomPart;
	public ImageLoader rightBottomPart;
	public ImageLoader leftColoredBottomPart;
	public ImageLoader rightColoredBottomPart;
	public Image mainColoredPart;
	public Text playerNameText;
	public TitleRibbon titleRibbonScript;
	public PetOnRibbon petScript;
	public AvatarComponent avatarComponent;
	public RectTransform avatarImage;
	public CrownComponent crownComponent;
	public ClanFlagComponent clanFlagComponent;
	public GameObject clanLabel;
	public Text clanLabelText;
	public Text clanNameText;
	public ImageLoader clanLeftBand;
	public ImageLoader clanRightBand;

	public Text allScoreScript;
	public Text allWinsScript;
	public Text allBattlesScript;
	public Text scorePerTitleScript;
	public Text winsPerTitleScript;
	public Text battlesPerTitleScript;
	public ImageLoader[] scoreIcons;
	public ImageLoader totalLeftBand;
	public ImageLoader totalRightBand;
	public Text totalLabel;

	public GameObject expandedContentObject;

	public RectTransform colliderTransform;

	/// <summary>
	/// Set for the length of a Timer chain so Expand and Collapse ignore calls made while an
	/// animation runs.
	/// </summary>
	private bool isExpandAnimationPlaying = false;
	public bool isGuardianFlag = false;

	/// <summary>
	/// These ranges are overwritten by Expand, Collapse and InstantExpand before ExpandAnimation
	/// reads them.
	/// </summary>
	private float startColoredPartHeight = 68.8f; 
	private float endColoredPartHeight = 648.0f;
	
	private float startColliderHeight = 323.0f;
	private float endColliderHeight = 805f;
	
	/// <summary>
	/// Read by TransparentAnimation, which blends between these two values.
	/// </summary>
	float startAlpha = 0.0f;
	float endAlpha = 1.0f;
	
	/// <summary>
	/// Filled by GetComponentsInChildren before TransparentAnimation runs. TransparentAnimation
	/// loops over the array with no null check on the array itself.
	/// </summary>
	CanvasRenderer[] renderersInChildren;
	
	/// <summary>
	/// Starts the coloured part and the name fully transparent. The handler added below copies each
	/// alpha change of leftColoredBottomPart onto both, so they fade together with that image.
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
		
		// Clears the clan state so UpdateContent hides the clan widgets, unless a caller fills
		// them in after Awake.
		if (clanNameText != null)
		{
			clanNameText.text = string.Empty;
		}
		if (clanFlagComponent != null)
		{
			clanFlagComponent.flagData = null;
		}
	}
	
	void Start()
	{
		// Setting isNeedUpdateAtStart to false lets a caller fill the fields first and then call
		// UpdateContent itself.
		if (isNeedUpdateAtStart)
		{
			UpdateContent ();
		}
	}

	public void UpdateContent()
	{
		avatarComponent.isGuardian = isGuardianFlag;
		UpdateName ();
		UpdateFlagColor ();

		// The ribbon is rebuilt only when the title or gender differs, but the crown is refreshed
		// on every call.
		if (titleRibbonScript.titleId != titleId || titleRibbonScript.is_male != is_male)
		{
			titleRibbonScript.titleId = titleId;
			titleRibbonScript.is_male = is_male;
			titleRibbonScript.UpdateImages();
		}
		
		if(!isMonsterFlag)
		{
			if(crownComponent.titleId != titleId)
			{
				crownComponent.titleId = titleId;
			}
		}
		else
		{
			// A monster flag ignores titleId and always shows crown title 1.
			crownComponent.titleId = 1;
		}
		crownComponent.UpdateImages();
		
		// The avatar is reapplied only when one of these compared values differs or its first
		// update did not succeed. Changing isLeftSidedAvatar alone does not trigger this.
		if(avatarComponent.avatarData.type != avatarData.type || avatarComponent.titleId != titleId || avatarComponent.avatarData.id != avatarData.id || avatarComponent.avatarData.colorId != avatarData.colorId || avatarComponent.isNeedUseMonsterShields != isMonsterFlag || !avatarComponent.isFirstUpdateSuccess)
		{
			avatarComponent.avatarData = avatarData;
			avatarComponent.titleId = titleId;
			avatarComponent.isLeftSide = isLeftSidedAvatar;
			avatarComponent.isNeedUseMonsterShields = isMonsterFlag;
			avatarComponent.UpdateImages();
		}
		
		UpdateFlagForm ();
		
		// Visibility follows the data: an empty clan name hides the name and its label, and a null
		// flagData hides the emblem.
		if(clanNameText != null && clanFlagComponent != null)
		{
			if(clanNameText.text == string.Empty)
			{
				clanNameText.gameObject.SetActive(false);
				clanLabel.SetActive(false);
			}
			else
			{
				clanNameText.gameObject.SetActive(true);
				clanLabel.SetActive(true);
			}
			if(clanFlagComponent.flagData == null)
			{
				clanFlagComponent.gameObject.SetActive(false);
			}
			else
			{
				clanFlagComponent.gameObject.SetActive(true);
				clanFlagComponent.UpdateImages();
			}
		}
	}
	
	public void UpdateName()
	{
		if (playerNameText != null)
		{				
			playerNameText.text = playerName; 			
		}
	}
	
	/// <summary>
	/// Image names come from flagFormId; for example, form 3 loads "flag_new_3" for both outline
	/// halves and "flag_new_back_3" for both tinted halves. The size is set in the load callback,
	/// once the image is present.
	/// </summary>
	public void UpdateFlagForm()
	{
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
	}

	/// <summary>
	/// oldColor is captured once, when the call is made. Timer passes a progress value from 0 to 1
	/// over 0.25 s, and each tick blends the colours and reapplies the whole colour scheme. colorId
	/// is left unchanged.
	/// </summary>
	public void LerpFlagColor(Color32 newColor)
	{
		Color32 oldColor = color_rgb;
		
		Timer.Add (0.25f, 
		                
		   (animationTime) =>
            {
				color_rgb = Color32.Lerp (oldColor, newColor, animationTime);
				UpdateFlagColor ();
			},
		   null
		);
	}

	public void UpdateFlagColor()
	{

		// Keeps the panel's current alpha so a fade running from Awake is not reset. The 0–1 float
		// alpha is scaled to a byte.
		Color32 tmpColor = color_rgb;
		tmpColor.a = (byte)(mainColoredPart.color.a * 255f);
		mainColoredPart.color = tmpColor;

		leftColoredBottomPart.SetImageColor(color_rgb);
		rightColoredBottomPart.SetImageColor(color_rgb);
		
		// Weighted brightness with a threshold of 2. White scores 1.2 + 1.4 + 1 = 3.6, which gives
		// black text; pure red scores 1.2, which gives white text. (255,110,155) scores about
		// 2.41, so the next check is needed to force white text for it.
		bool isNeedMakeBlackText = color_rgb.r / 255f * 1.2f + color_rgb.g / 255f * 1.4f + color_rgb.b / 255f > 2f;
		
		if(color_rgb.r == 255 && color_rgb.g == 110 && color_rgb.b == 155) // розовый
			isNeedMakeBlackText = false;
					
		if(isNeedMakeBlackText)
		{
			playerNameText.color = new Color(0.0f, 0.0f, 0.0f, playerNameText.color.a);
			totalLeftBand.SetImageColor(Color.black);
			totalRightBand.SetImageColor(Color.black);
			totalLabel.color = Color.black;
			allScoreScript.color = Color.black;
			allWinsScript.color = Color.black;
			allBattlesScript.color = Color.black;
			scorePerTitleScript.color = Color.black;
			winsPerTitleScript.color = Color.black;
			battlesPerTitleScript.color = Color.black;
			// The clan name text and both bands are recoloured whenever clanLabelText is assigned,
			// so they must be assigned along with it.
			if(clanLabelText != null)
			{
				clanLabelText.color = Color.black;
				clanNameText.color = Color.black;
				clanLeftBand.SetImageColor(Color.black);
				clanRightBand.SetImageColor(Color.black);
			}
			for(int i=0; i < scoreIcons.Length; i++)
			{
				scoreIcons[i].SetImageColor(Color.black);
			}
		}
		else
		{
			playerNameText.color = new Color(1.0f, 1.0f, 1.0f, playerNameText.color.a);			
			totalLeftBand.SetImageColor(Color.white);
			totalRightBand.SetImageColor(Color.white);
			totalLabel.color = Color.white; 
			allScoreScript.color = Color.white;
			allWinsScript.color = Color.white;
			allBattlesScript.color = Color.white;
			scorePerTitleScript.color = Color.white;
			winsPerTitleScript.color = Color.white;
			battlesPerTitleScript.color = Color.white;
			if(clanLabelText != null)
			{
				clanLabelText.color = Color.white;
				clanNameText.color = Color.white;
				clanLeftBand.SetImageColor(Color.white);
				clanRightBand.SetImageColor(Color.white);
			}
			for(int i=0; i < scoreIcons.Length; i++)
			{
				scoreIcons[i].SetImageColor(Color.white);
			}
		}

		// Applied last, so a guardian flag's name is always black whatever the brightness test
		// chose.
		if(isGuardianFlag)
		{
			playerNameText.color = new Color(0.0f, 0.0f, 0.0f, playerNameText.color.a);
		}

	}
	
	/// <summary>
	/// Sequence: grow the heights over 0.25 s, then activate the content and collect its renderers.
	/// Next, snap them to alpha 0, since SmoothStep at t = 1 returns endAlpha, which is 0 at that
	/// point. Then fade to 1 over 0.25 s and finally mark the flag expanded and unlock.
	/// </summary>
	public void Expand()
	{
		if(isExpanded == false && isExpandAnimationPlaying == false)
		{
			// With maxHeight 780, the coloured part grows from 117.6 to 780 and the collider from
			// 323 to 805.
			startColoredPartHeight = 117.6f; 
			endColoredPartHeight = maxHeight;
			
			startColliderHeight = 323f;
			endColliderHeight = maxHeight+25f;

			// Outside play mode no Timer is used; the final state is applied at once.
			if(!UnityEngine.Application.isPlaying)
			{
				ExpandAnimation(1.0f);
				startAlpha = 0.0f;
				endAlpha = 1.0f;
				expandedContentObject.SetActive(true);
				renderersInChildren = expandedContentObject.GetComponentsInChildren<CanvasRenderer>(true);
				TransparentAnimation(1.0f);
				isExpanded = true;
			}
			else
			{
				isExpandAnimationPlaying = true;

				Timer.Add(0.25f,
				          ExpandAnimation,
				          ()=>{
								expandedContentObject.SetActive(true);
								
								renderersInChildren = expandedContentObject.GetComponentsInChildren<CanvasRenderer>(true);
								
								endAlpha = 0.0f;
								TransparentAnimation(1.0f);
								
								startAlpha = 0.0f;
								endAlpha = 1.0f;
								
								Timer.Add(0.25f,
								TransparentAnimation,
								          ()=>{
												isExpanded = true;
												isExpandAnimationPlaying = false;
								          }
								);
						  }
				);
			}
		}
	}
	
	/// <summary>
	/// The reverse of Expand: fade the content out first, then deactivate it, then shrink the
	/// heights.
	/// </summary>
	public void Collapse()
	{
		if(isExpanded == true && isExpandAnimationPlaying == false)
		{
			startColoredPartHeight = maxHeight; 
			endColoredPartHeight = 117.6f;
			
			startColliderHeight = maxHeight+25f;
			endColliderHeight = 323f;

			startAlpha = 1.0f;
			endAlpha = 0.0f;

			if(!UnityEngine.Application.isPlaying)
			{
				// Reuses the renderers collected by Expand when they are present.
				if(renderersInChildren == null || renderersInChildren.Length == 0)
				{
					renderersInChildren = expandedContentObject.GetComponentsInChildren<CanvasRenderer>(true);
				}
				TransparentAnimation(1.0f);
				ExpandAnimation(1.0f);
				expandedContentObject.SetActive(false);
				isExpanded = false;
			}
			else
			{
				isExpandAnimationPlaying = true;
				
				renderersInChildren = expandedContentObject.GetComponentsInChildren<CanvasRenderer>(true);
				
				Timer.Add(0.25f,
				TransparentAnimation,
				() => {
							expandedContentObject.SetActive(false);
							
							Timer.Add(0.25f,
							          ExpandAnimation,
							          ()=>{
											isExpanded = false;
											isExpandAnimationPlaying = false;
										}
							);
			          }
				);
			}
		}
	}

	/// <summary>
	/// The new height is applied at once only while expanded. A collapsed flag picks it up at its
	/// next Expand. The widths match the ones ExpandAnimation uses.
	/// </summary>
	public void SetFlagMaxHeight(float newValue)
	{
		maxHeight = newValue;

		if(isExpanded)
		{
			mainColoredPart.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(300.0f, maxHeight);
			colliderTransform.sizeDelta = new Vector2(312.0f, maxHeight+25.0f);
		}
	}

	/// <summary>
	/// Loads the maxHeight→117.6 and alpha 1→0 ranges and applies the end of the size range at
	/// once: 117.6 for the coloured part and 323 for the collider. isExpanded and the content's
	/// active state are not changed.
	/// </summary>
	public void InstantExpand()
	{

		startColoredPartHeight = maxHeight; 
		endColoredPartHeight = 117.6f;
		
		startColliderHeight = maxHeight+25f;
		endColliderHeight = 323f;
		
		startAlpha = 1.0f;
		endAlpha = 0.0f;
		ExpandAnimation(1.0f);
	}

	/// <summary>
	/// Mathf.Lerp clamps the progress to 0–1. For example, halfway from 117.6 to 780 gives a height
	/// of 448.8.
	/// </summary>
	public void ExpandAnimation(float animationTime)
	{
		float margin = Mathf.Lerp(startColoredPartHeight, endColoredPartHeight, animationTime);  
		float colliderHeight = Mathf.Lerp(startColliderHeight, endColliderHeight, animationTime);  
		
		mainColoredPart.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(300, margin);
		colliderTransform.sizeDelta = new Vector2(312.0f, colliderHeight);
	}
	
	/// <summary>
	/// SmoothStep eases the start and end of the fade. Entries that compare as null, such as
	/// destroyed children, are skipped.
	/// </summary>
	public void TransparentAnimation(float animationTime)
	{
		float currentAlpha = Mathf.SmoothStep(startAlpha, endAlpha, animationTime);		
		
		for(int i=0; i<renderersInChildren.Length; i++)
		{
			if(renderersInChildren[i] != null)
			{			
				renderersInChildren[i].SetAlpha(currentAlpha);
			}
		}
	}

	public void SetNewScoreData(int newScoreCount, int newWinCount, int newLoseCount, int newScoreCountPerTitle,
	                            int newWinCountPerTitle, int newLoseCountPerTitle)
	{
		// The new values are compared with the current labels through their getters, so every
		// label must already hold an integer.
		if(newScoreCount != AllScore ||
		   newWinCount != AllWins ||
		   newLoseCount != AllBattles ||
		   newScoreCountPerTitle != ScorePerTitle ||
		   newWinCountPerTitle != WinsPerTitle ||
		   newLoseCountPerTitle != BattlesPerTitle)
		{		
			AllScore = newScoreCount;
			AllWins = newWinCount; 
			// Battles are shown as wins plus losses; for example, 7 wins and 3 losses display 10.
			AllBattles = newLoseCount + newWinCount;

			ScorePerTitle = newScoreCountPerTitle;
			WinsPerTitle = newWinCountPerTitle;
			BattlesPerTitle = newLoseCountPerTitle + newWinCountPerTitle;
		}
	}

	public void OnFlagClicked()
	{
		// A click during a running animation does nothing, because of the guards in Expand and
		// Collapse.
		if(isFlagClickable)
		{
			if(isExpanded)
			{
				Collapse();
			}
			else
			{
				Expand();
			}
		}
	}
}
