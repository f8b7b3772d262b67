/*
 * Spawns an award label, an icon followed by a row of digit sprites, and slides it from a start to
 * an end local position over 0.8 seconds, then runs an optional callback. Both static factories
 * build the object, attach this component and a ScaleScript, and prime the timer and flag that
 * Update consumes. CreateInChest also delays the slide and shortens the scale animation.
 * ParseAward turns a reward dictionary into the Award those factories take.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChestAward : MonoBehaviour{

	private const float fullAnimationTime = 0.8f;


	public enum AwardType
	{
		Gold = 0,
		Crystals = 1,
		Expirience = 2
	}

	public struct Award{
		public AwardType type;
		public int count;

		public Award(int newCount , AwardType newType){
			count = newCount;
			type = newType;
		}
	}

	/// <summary>
	/// Set by the factories. Update clears it after running endAction, so the callback fires at
	/// most once.
	/// </summary>
	private bool isNeedAnimateAward = false;
	private float animateTimer = 0; 

	private Vector3 startPosition = new Vector3(0.0f , 0.0f , -1.0f);
	private Vector3 endPosition = new Vector3(0.0f, 3.0f, -1.0f);

	private ResultAction endAction;

	public static ChestAward Create(Transform parent , Vector3 position , Vector3 endPosition , Award awardParams, ResultAction action = null){
		GameObject awardObject = new GameObject ("AwardObject");
		awardObject.transform.parent = parent;
		// This placement lasts only until the first Update, which moves the object onto the line
		// from startPosition to endPosition.
		awardObject.transform.localPosition = new Vector3 (0.0f, 10.0f , -1.0f);

		ChestAward chestAward = awardObject.AddComponent<ChestAward> ();
		chestAward.startPosition = position;
		chestAward.endPosition = endPosition;
		chestAward.endAction = action;

		chestAward.isNeedAnimateAward = true;
		chestAward.animateTimer = 0.0f;

		// The icon moves left as the count gets longer. A count of 150 has 3 characters, so x =
		// -0.35 - 0.25 * 3 * 0.75 = -0.9125, while the digits start at +0.35.
		chestAward.AddIcon (awardParams.type , new Vector3(-0.35f  - 0.25f * awardParams.count.ToString().Length * 0.75f, 0 , 0));
		CreateGoldDigits (awardParams.count.ToString () , awardObject.transform , new Vector3 (0.35f, 0.0f, 0.0f));

		var scaleScript = awardObject.AddComponent<ScaleScript> ();
		scaleScript.Initialize (fullAnimationTime , 0.032f , 0.224f , ScaleScript.ScaleType.Once);

		return chestAward;
	}

	public static ChestAward CreateInChest(Transform parent , Vector3 position , Vector3 endPosition , Award awardParams, ResultAction action = null){
		GameObject awardObject = new GameObject ("AwardObject");
		awardObject.transform.parent = parent;
		awardObject.transform.localPosition = position;
		
		ChestAward chestAward = awardObject.AddComponent<ChestAward> ();
		chestAward.startPosition = position;
		chestAward.endPosition = endPosition;
		chestAward.endAction = action;
		
		chestAward.isNeedAnimateAward = true;
		// A negative start delays the slide. Vector3.Lerp clamps t to 0, so the label holds at
		// startPosition for the first 0.2 seconds.
		chestAward.animateTimer = -0.2f;
		
		chestAward.AddIcon (awardParams.type , new Vector3(-0.35f - 0.25f * awardParams.count.ToString().Length * 0.75f, 0 , 0));
		CreateGoldDigits (awardParams.count.ToString () , awardObject.transform , new Vector3 (0.35f, 0.0f, 0.0f));

		var scaleScript = awardObject.AddComponent<ScaleScript> ();
		scaleScript.Initialize (fullAnimationTime * 0.75f , 0.064f , 0.128f , ScaleScript.ScaleType.Once);
		
		return chestAward;
	}

	private void AddIcon(AwardType type , Vector3 position){
		// Every type other than Gold, including Expirience, gets the crystals icon.
		string iconName = type == AwardType.Gold ? "icon_gold" : "icon_crystals";

		Sprite icon = BundleSprite.GetSpriteFromAsset ("Icons", iconName, "newui_icons");
		Sprite iconAlpha = BundleSprite.GetSpriteFromAsset ("Icons", iconName + "_alpha8", "newui_icons");
		
		GameObject iconObject = new GameObject ("icon");
		SpriteRenderer spriteRenderer = iconObject.AddComponent<SpriteRenderer>();
		spriteRenderer.sprite = icon;
		spriteRenderer.material = BundleSprite.SetSeparateMaterial (icon, iconAlpha);

		// On low-RAM devices the sprite gets double scale. The digits below follow the same rule.
		if (BundleManager.isLowRamDevice)
		{
			spriteRenderer.transform.localScale = Vector3.one * 2.0f;
		}
		else
		{
			spriteRenderer.transform.localScale = Vector3.one;
		}
		
		ZeroLevelMenu.SetParentAndPosition (gameObject, iconObject, position, false);
	}

	private static void CreateGoldDigits(string labelText , Transform parent , Vector3 position){
		GameObject offsetObject = new GameObject ("OffsetObject");
		offsetObject.transform.parent = parent;
		offsetObject.transform.localPosition = position;
		offsetObject.transform.localScale = Vector3.one;
		
		var digits = new GameObject[labelText.Length];
		float[] digitsWidth = new float[labelText.Length];
		
		// Characters are read from last to first, so index 0 is the rightmost digit. A '.' maps to
		// the point sprite instead of a number name.
		for (int i = 0; i < labelText.Length; ++i)
		{
			string digitName = "number_" + labelText[labelText.Length - 1 - i] + "_big";
			
			if (labelText[labelText.Length - 1 - i] == '.')
			{
				digitName = "number_point_big";
			}
			
			Sprite digitSprite = BundleSprite.GetSpriteFromAsset("GoldDigits", digitName, "newui_gold_digits");
			Sprite digitAlphaSprite = BundleSprite.GetSpriteFromAsset("GoldDigits", digitName + "_alpha8", "newui_gold_digits");
			
			digits[i] = new GameObject(digitName);
			SpriteRenderer digitRenderer = digits[i].AddComponent<SpriteRenderer>();
			digitRenderer.sprite = digitSprite;
			digitRenderer.material = BundleSprite.SetSeparateMaterial(digitSprite, digitAlphaSprite);

			if (BundleManager.isLowRamDevice)
			{
				digitRenderer.transform.localScale = Vector3.one * 2.0f;
			}
			else
			{
				digitRenderer.transform.localScale = Vector3.one;
			}

			digits[i].transform.parent = offsetObject.transform;
			
			// Each width comes from the renderer's world-space bounds and is used for the layout
			// below.
			digitsWidth[i] = digitRenderer.bounds.size.x;
		}
		
		float summaryWidth = 0.0f;
		
		for (int i = 0; i < digitsWidth.Length; i++)
		{
			summaryWidth += digitsWidth[i];
		}
		
		float localPosition = 0.0f;
		
		for (int i = 0; i < digitsWidth.Length; i++)
		{
			// Each digit is placed at half the total width minus the widths already placed to its
			// right. For "150" with equal widths w, '0' lands at 1.5w, '5' at 0.5w and '1' at
			// -0.5w.
			digits[i].transform.localPosition = new Vector3(summaryWidth * 0.5f - localPosition, 0.0f, 0.0f);
			localPosition += digitsWidth[i];
		}
	}

	void Update(){
		if (isNeedAnimateAward) {
			// The timer is clamped to fullAnimationTime, so the last moving frame lands exactly on
			// endPosition. endAction then runs on the next frame.
			if (animateTimer < fullAnimationTime){
				animateTimer += Time.deltaTime;
				if (animateTimer > fullAnimationTime){
					animateTimer = fullAnimationTime;
				}
				transform.localPosition = Vector3.Lerp(startPosition , endPosition , animateTimer / fullAnimationTime);
			}else{
				if (endAction != null){
					endAction();
				}
				isNeedAnimateAward = false;
			}
		}
	}

	public static Award ParseAward(IDictionary award){
		int kkuns = Catalogs.GetIntField (award, "gold", (int)0);
		int needCristals = Catalogs.GetIntField (award, "crystals" , (int)0);
		int needExpirience = Catalogs.GetIntField(award , "experience" , (int)0);


		// Experience takes priority, then crystals, then gold. The gold award is returned even
		// when its amount is 0.
		if (needExpirience > 0)
			return new Award ((int)needExpirience , AwardType.Expirience);
		if (needCristals > 0)
			return new Award ((int)needCristals , AwardType.Crystals);
		return new Award ((int)kkuns , AwardType.Gold);
	}
}
