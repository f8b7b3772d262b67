/*
 * EquipmentData describes one equippable item through four serialized fields (model type, model
 * part, skin number and colour index) and derives asset paths, bundle names, localized text, shop
 * state and costs from them. The static DataFor* factories find the catalog index up front and
 * cache it in _catalogIndex. Otherwise catalogIndex finds it on first read by matching skinNumber
 * or modelType against the static catalogs. Most getters branch on itemType, which comes from
 * modelType and modelPart, then read either a catalog entry by catalogIndex or the player's
 * per-type info dictionary keyed by itemId. Asynchronous loading runs GetMaterialAsync, then the
 * bundle callback OnBundleLoaded, then a coroutine that invokes the stored delegate;
 * ReleaseMaterial clears that delegate and unsubscribes.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class EquipmentData
{
	/// <summary>
	/// These four public fields are the item's whole persistent state; every other value is
	/// computed from them and the static catalogs on each read.
	/// </summary>
	public ModelType modelType;
	public ModelPart modelPart;
	public int skinNumber;
	public int skinColor;

	/// <summary>
	/// The resolution is not persisted because GetMaterialPath overwrites it on every call from the
	/// current platform and RAM check.
	/// </summary>
	[NonSerialized]
	private Resolutions currentResolution;

	//Chached index.
	private int _catalogIndex = -1;

    /// <summary>
    /// Callback type for GetMaterialAsync; it receives the loaded asset cast to Material, which is
    /// null if the asset is not a Material.
    /// </summary>
    public delegate void OnFinishLoadMaterial(Material loadedMaterial);
    /// <summary>
    /// Holds the single pending callback between GetMaterialAsync and the end of
    /// AsyncLoadFromBundle; ReleaseMaterial sets it to null so a late load is dropped.
    /// </summary>
    [NonSerialized]
    private OnFinishLoadMaterial loadDelegate;

	/// <summary>
	/// A parameterless constructor, which XML serialization needs. It gives Man/Armor, skin 0,
	/// colour 0, and leaves _catalogIndex at -1, so catalogIndex is searched on first read.
	/// </summary>
	public EquipmentData()
	{
		modelType = ModelType.Man;
		modelPart = ModelPart.Armor;
		skinNumber = 0;
		skinColor = 0;
	}

	/// <summary>
	/// _catalogIndex is left at -1 here, so catalogIndex finds it from skinNumber or modelType on
	/// first use.
	/// </summary>
	public EquipmentData(ModelType newModelType, int newSkinNumber, ModelPart newModelPart, int newSkinColor = 0)
	{
		this.modelType = newModelType;
		this.skinNumber = newSkinNumber;
		this.modelPart = newModelPart;
		this.skinColor = newSkinColor;
	}

    /// <summary>
    /// Returns null when the armor id is not in ArmorCatalog. The item is built as a Helmet part
    /// using the entry's helmetSkin; itemType still reports it as Armor. A gender of 1 gives Man,
    /// and any other non-zero value gives Woman.
    /// </summary>
    public static EquipmentData DataForArmor(int armor_id, int gender = 0)
    {
        EquipmentData result = null;

		int cat_index = ArmorCatalog.GetCatByArmorId(armor_id);

		if(cat_index > -1)
		{
	        if(gender == 0)
	        {
	            // Gender 0 means "use the player's preference": isMale == 1 maps to 1 (Man), and
	            // anything else maps to -1 (Woman).
	            gender = PlayerData.preferences.isMale == 1 ? 1 : -1;
	        }

	        ModelType modelType = (gender == 1) ? ModelType.Man : ModelType.Woman;

	        result = new EquipmentData(modelType, ArmorCatalog.catalog[cat_index].helmetSkin, ModelPart.Helmet);
			// Caching the index skips the helmetSkin search in catalogIndex, which could settle on
			// a different entry if two armors share a helmet skin.
			result._catalogIndex = cat_index;
		}

        return result;
    }

	/// <summary>
	/// Weapons always use the Man model. The result is null when the id has no catalog entry, and
	/// the found index is cached.
	/// </summary>
	public static EquipmentData DataForSword(int sword_id)
	{
		EquipmentData result = null;

		int cat_index = WeaponCatalog.GetCatByWeaponId(sword_id);

		if(cat_index > -1)
		{
			result = new EquipmentData(ModelType.Man, WeaponCatalog.catalog[cat_index].skin, ModelPart.Weapon);
			result._catalogIndex = cat_index;
		}

		return result;
	}

	/// <summary>
	/// Same pattern as DataForSword: Man model, Shield part, null for an unknown id, and the index
	/// is cached.
	/// </summary>
	public static EquipmentData DataForShield(int shield_id)
	{
		EquipmentData result = null;

		int cat_index = ShieldCatalog.GetCatByShieldId(shield_id);

		if(cat_index > -1)
		{
			result = new EquipmentData(ModelType.Man, ShieldCatalog.catalog[cat_index].skin, ModelPart.Shield);
			result._catalogIndex = cat_index;
		}

		return result;
	}

	/// <summary>
	/// skin_id is used directly as the SkinCatalog index. The entry's skin value becomes modelType,
	/// so the item counts as a skin unless that value maps to Man or Woman.
	/// </summary>
	public static EquipmentData DataForSkin(int skin_id)
	{
		EquipmentData result = new EquipmentData((ModelType)SkinCatalog.catalog[skin_id].skin, 0, ModelPart.Helmet);

		result._catalogIndex = skin_id;

		return result;	
	}

	public static EquipmentData DataForSkill(int skill_id)
	{
		// The skill id is stored both as skinNumber and as the catalog index; catalogIndex would
		// fall back to skinNumber for the Skill part anyway.
		EquipmentData result = new EquipmentData(ModelType.Man, skill_id, ModelPart.Skill);

		result._catalogIndex = skill_id;

		return result;	
	}

	public String GetPrefabPath()
	{
		// The fields are clamped first, so the path always names an existing skin. For example,
		// Man/Weapon with skinNumber 3 gives
		// "Assets/Resources_assets/Characters/Man/Weapon/Skin_3/Prefabs/".
		CheckAndFixIntegrity();
		return String.Concat("Assets/Resources_assets/Characters/", modelType.ToString(), "/", modelPart.ToString()
		                     ,"/Skin_", skinNumber.ToString(), "/Prefabs/");
	}

	public String GetMaterialPath()
	{
		// iPhone always gets high resolution; other platforms get high resolution unless
		// BaseFunctions reports a low-RAM device.
		if(Application.platform == RuntimePlatform.IPhonePlayer || (!BaseFunctions.IsLowRAMDevice()))
		{
			currentResolution = Resolutions.HighResolution;	
		}
		else
		{
			currentResolution = Resolutions.LowResolution;
		}

		CheckAndFixIntegrity();

		// Example: Woman, Armor, skin 2, colour 1 on a high-resolution device gives
		// ".../Characters/Woman/Armor/Skin_2/Materials/Color_1/HighResolution.mat", using the enum
		// names as text.
		return String.Concat("Assets/Resources_assets/Characters/", modelType.ToString(), "/", modelPart.ToString()
		                     ,"/Skin_", skinNumber.ToString(), "/Materials/Color_", skinColor.ToString(), "/"
		                     , currentResolution.ToString(), ".mat");
	}

	public String GetBundleName()
	{
		// Unlike the path getters, this does not call CheckAndFixIntegrity; it uses the fields as
		// they stand. Man/Weapon skin 3 gives "Characters_Man_Weapon_Skin_3".
		return String.Concat("Characters_", modelType.ToString(), "_", modelPart.ToString()
		                     ,"_Skin_", skinNumber.ToString());
	}

	public Material GetMaterial()
	{
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			// Both branches make the same synchronous load from the bundle that BundleManager
			// returns for this item. The as-cast yields null for a non-Material asset.
			return BundleManager.GetAssetBundle(GetBundleName()).LoadAsset(GetMaterialPath()) as Material;	
		}
	
		return BundleManager.GetAssetBundle(GetBundleName()).LoadAsset(GetMaterialPath()) as Material;
	}

	public void FreezeBundle()
	{
		// Forwards this item's bundle name to BundleManager; UnFreezeBundle is its counterpart for
		// the same name.
		BundleManager.FreezeAssetBundle(GetBundleName());
	}

	public void UnFreezeBundle()
	{
		BundleManager.UnFreezeAssetBundle(GetBundleName());
	}

    public void GetMaterialAsync(OnFinishLoadMaterial onBundleLoad)
    {
        // Storing the callback replaces any earlier one, so each instance serves one pending
        // request at a time.
        loadDelegate = onBundleLoad;
		// OnBundleLoaded is registered as the completion callback; ReleaseMaterial unregisters the
		// same method under the same bundle name.
		BundleManager.GetAssetBundleAsync(GetBundleName(), OnBundleLoaded);
    }

	public void OnBundleLoaded()
	{
		// EquipmentData is not a MonoBehaviour, so the coroutine is started on the UIBase
		// singleton, and its lifetime follows that object.
		UIBase.instance.StartCoroutine(AsyncLoadFromBundle());		
	}

	IEnumerator AsyncLoadFromBundle()
	{
		// Built the same way as GetBundleName, so it addresses the bundle that was just loaded.
		String bundleName = String.Concat("Characters_", modelType.ToString(), "_", modelPart.ToString()
		                                  ,"_Skin_", skinNumber.ToString());

		AssetBundleRequest materialRequest = BundleManager.GetAssetBundle(bundleName).LoadAssetAsync(GetMaterialPath(),
		                                                                                             typeof(Material));
		
		// Suspends until Unity finishes the asynchronous asset load from the bundle.
		yield return materialRequest;
		
		// If ReleaseMaterial ran while the load was in flight, the delegate is null and the result
		// is discarded.
		if(loadDelegate != null)
		{
			loadDelegate(materialRequest.asset as Material);
		}
	}

	public void ReleaseMaterial()
	{
        // The callback is cleared before unsubscribing, so a coroutine already running will not
        // deliver the material.
        loadDelegate = null;
		BundleManager.ReleaseEvent(String.Concat("Characters_", modelType.ToString(), "_",
		                                         modelPart.ToString(), "_Skin_", skinNumber.ToString()), OnBundleLoaded);
	}

	public String GetLocalizedName()
	{
		// Man and Woman models pick a localization table by part and use skinNumber as the entry
		// index. Skills use catalogIndex, and any other model type is a skin named through
		// SkinCatalog.
		if((modelType == ModelType.Man) || (modelType == ModelType.Woman))
		{
			if((modelPart == ModelPart.Armor) || (modelPart == ModelPart.Helmet))
			{
				return Localizations.GetString(LocalizationEnum.armor_type_name, skinNumber);
			}
			else if(modelPart == ModelPart.Weapon)
			{
				return Localizations.GetString(LocalizationEnum.weapon_name, skinNumber);
			}
			else if(modelPart == ModelPart.Shield)
			{
				return Localizations.GetString(LocalizationEnum.shield_type_name, skinNumber);
			}
			else if(modelPart == ModelPart.Skill)
			{
				return BaseSkill.GetSkillName(catalogIndex); // Yes, we need a catalog index here
			}
			else
			{
				return "Unknown item";
			}
		}
		else
		{
			return SkinCatalog.GetNameByIndex(catalogIndex);
		}
	}

	/// <summary>
	/// Return description field. 
    /// Parts should be spited with \n characters.
	/// </summary>
	/// <returns>The localized description parts joined with \n characters.</returns>
	public string GetAdditionalPropertiesCombined()
	{
        string[] description_parts = null;

		// The parts come straight from the matching catalog entry, chosen by part and
		// catalogIndex.
		if((modelPart == ModelPart.Armor) || (modelPart == ModelPart.Helmet))
		{
			description_parts = ArmorCatalog.catalog[catalogIndex].GetPropertiesDescription();
		}
		else if(modelPart == ModelPart.Weapon)
		{
			description_parts = WeaponCatalog.catalog[catalogIndex].GetPropertiesDescription();
		}
		else if(modelPart == ModelPart.Shield)
		{
			description_parts = ShieldCatalog.catalog[catalogIndex].GetPropertiesDescription();
		}

		string combined = string.Empty;

		// The separator goes only between parts, so ["a","b","c"] becomes "a\nb\nc" with no
		// trailing newline.
		for(int i = 0; i < description_parts.Length; i++)
		{
			if(i > 0)
				combined += "\n";

			combined += description_parts[i];
		}

		return combined;
	}

	/// <summary>
	/// Return description field. 
	/// </summary>
	/// <returns>The localized array of the description parts.</returns>
	public string[] GetLocalizedDescriptionParts()
	{
		string[] description_parts = null;
		
		// Man and Woman items take their text from catalogs or skill levels; other model types are
		// skins and get a fixed three-part layout.
		if((modelType == ModelType.Man) || (modelType == ModelType.Woman))
		{
			if((modelPart == ModelPart.Armor) || (modelPart == ModelPart.Helmet))
			{
				description_parts = ArmorCatalog.catalog[catalogIndex].GetPropertiesDescription();
			}
			else if(modelPart == ModelPart.Weapon)
			{
				description_parts = WeaponCatalog.catalog[catalogIndex].GetPropertiesDescription();
			}
			else if(modelPart == ModelPart.Shield)
			{
				description_parts = ShieldCatalog.catalog[catalogIndex].GetPropertiesDescription();
			}
			else if(modelPart == ModelPart.Skill)
			{
                // A skill yields one description part per level defined in its card.
                int skill_levels = CardsCatalog.cards[catalogIndex].levels.Length;
                description_parts = new string[skill_levels];

                for (int i = 0; i < skill_levels; ++i)
                {
                    // Each part starts with the 1-based level number and the lowercased "lvl"
                    // text. For example, i = 0 starts "  1 " followed by that text and a newline.
                    string result = string.Concat("  ", i + 1, " ", Localizations.GetString(LocalizationEnum.lvl, 0).ToLower(), "\n");

					result += BaseSkill.GetSkillLevelDescription(catalogIndex, i);

                    int rageCost = CardsCatalog.cards[catalogIndex].levels[i].rageCost;
                    // A rage cost of 0 shows the energy-return text; otherwise the #RAGE
                    // placeholder in the cost text is replaced with the number.
                    string rageCostString = (rageCost == 0) ? Localizations.GetString(LocalizationEnum.energy_return, 0) : Localizations.GetString(LocalizationEnum.rage_energy_cost, 0).Replace("#RAGE", rageCost.ToString());
                    // Newlines inside the localized cost string become spaces, so the cost stays
                    // on a single line of the part.
                    rageCostString = rageCostString.Replace("\n", " ");

                    result = result + "\n" + rageCostString + "\n";

                    description_parts[i] = result;
                }
            }
			else
			{
				description_parts = new string[] {"Unknown item"};
			}
		}
		else
		{
			string skin_description = SkinCatalog.GetDescriptionByIndex(catalogIndex);
			string init_postfix = Localizations.GetString(LocalizationEnum.init_enabled,0);

			// The middle " " part becomes a near-empty spacer line when the parts are joined with
			// newlines.
			description_parts = new string[] {skin_description, " ", init_postfix};
		}

		return description_parts;
	}

	public string GetPerfomance()
	{
		// perfomanceType 1 appends the damage word; every other value, including 0 for skills and
		// skins, appends the defence word. A weapon showing 150 gives "150 " plus the lowercased
		// damage text.
		string result = showPerfomance.ToString() + " ";

		if(perfomanceType == 1)
		{
			result += Localizations.GetString(LocalizationEnum.item_damage, 0).ToLower();
		}
		else
		{
			result += Localizations.GetString(LocalizationEnum.item_defence, 0).ToLower();
		}

		return result; 
	}

	/// <summary>
	/// line_starter is put before every output line. The performance line appears only for types 1
	/// and 2. For a shield showing 100 with parts ["a","b"] and starter "- ", the result is "- 100
	/// &lt;defence&gt;\n- a\n- b".
	/// </summary>
	public string GetLocalizedDescriptionCombined(string line_starter = "")
	{
		string result = string.Empty;

		if(perfomanceType > 0)
		{
			result += (line_starter + showPerfomance + " ");

			switch(perfomanceType)
			{
			case 1:
				result += Localizations.GetString(LocalizationEnum.item_damage, 0).ToLower();
				break;
				
			case 2:
				result += Localizations.GetString(LocalizationEnum.item_defence, 0).ToLower();
				break;
			}

			result += "\n";
		}

		string[] description_parts = GetLocalizedDescriptionParts();

		for(int i = 0; i < description_parts.Length; i++)
		{
			result += (line_starter + description_parts[i]);

			if(i < (description_parts.Length - 1))
				result += "\n";
		}

		return result;
	}

	public String GetLocalizedCondition()
	{
		// Empty for everything except a skill the player owns; an owned skill reports whether it
		// is active.
		string result = String.Empty;

		if(modelPart == ModelPart.Skill)
		{
			if(isAlreadyBurchased)
			{
				result = PlayerData.IsSkillActive(catalogIndex) ? Localizations.GetString(LocalizationEnum.skill_enabled, 0) : Localizations.GetString(LocalizationEnum.skill_disabled, 0);
			}
		}

		return result;
	}

	public BundleSprite BSpriteForIcon()
	{
		// Only skills set a page and sprite, named after the skill plus "_1"; every other type
		// passes two empty strings to BundleSprite.Create.
		string page = string.Empty;
		string sprite = string.Empty;

		switch(itemType)
		{
		case ItemType.Armor:
			break;

		case ItemType.Weapon:
			break;

		case ItemType.Shield:
			break;

		case ItemType.Skin:
			break;

		case ItemType.Skill:
			page = "newui_itemicons_skills";
			sprite = CardsCatalog.SkillNameById(itemId) + "_1";
			break;
		}

		return BundleSprite.Create(page, sprite);
	}

	public BundleSprite BSpriteForFullImage()
	{
		// Sprite names use itemId, so a weapon whose itemId is 5 gives "imaged_sword_item_5".
		// Skills have no full image and return null.
		string page = string.Empty;
		string sprite = string.Empty;

		switch(itemType)
		{
		case ItemType.Armor:
			page = "newui_itemsicons_imagedhelmets";
			sprite = "imaged_helmet_item_" + itemId;
			break;
			
		case ItemType.Weapon:
			page = "newui_itemsicons_imagedswords";
			sprite = "imaged_sword_item_" + itemId;
			break;
			
		case ItemType.Shield:
			page = "newui_itemsicons_imagedshields";
			sprite = "imaged_shield_item_" + itemId;
			break;
			
		case ItemType.Skin:
			page = "newui_itemsicons_imagedskins";
			sprite = "imaged_skin_item_" + itemId;
			break;

		case ItemType.Skill:
			return null;
		}

		return BundleSprite.Create(page, sprite);
	}

	public Material GradientMaterialForBG()
	{
		// Equipped takes precedence over unavailable. Skills leave material_name null, so nothing
		// is loaded and null is returned.
		Material material = null;
		string material_name = null;
		
		switch(itemType)
		{
		case ItemType.Weapon:
		case ItemType.Shield:
		case ItemType.Armor:
			material_name = "AmmunitionNormMaterial";
			if(isEquipped)
			{
				material_name = "AmmunitionSelectedMaterial";
			}
			else if(!isItemAvailable)
			{
				material_name = "UnavailableMaterial";
			}
			break;
			
		case ItemType.Skin:
			material_name = "SkinsNormMaterial";
			if(isEquipped)
			{
				material_name = "SkinsSelectedMaterial";
			}
			else if(!isItemAvailable)
			{
				material_name = "UnavailableMaterial";
			}
			break;
		}
		
		if(material_name != null)
		{
			// The material is loaded from a Resources folder, so the name must match an asset
			// under Images/patterns/Equipment.
			material = Resources.Load<Material>("Images/patterns/Equipment/" + material_name);
		}
		
		return material;
	}

	public Color ColorForBG()
	{
		// The same precedence as GradientMaterialForBG applies: equipped first, then unavailable,
		// then the group default. Skills keep white.
		Color result = Color.white;
		
		switch(itemType)
		{
		case ItemType.Weapon:
		case ItemType.Shield:
		case ItemType.Armor:
			result = new Color32(17, 52, 97, 255);
			if(isEquipped)
			{
				result = new Color32(17, 63, 105, 255); 
			}
			else if(!isItemAvailable)
			{
				result = new Color32(56,56,56,255);
			}
			break;
			
		case ItemType.Skin:
			result = new Color32(118, 41, 3, 255);
			if(isEquipped)
			{
				result = new Color32(119, 43, 0, 255);
			}
			else if(!isItemAvailable)
			{
				result = new Color32(56,56,56,255);
			}
			break;
		}
		
		return result;
	}
	
	// COMMON GETTERS
	public ItemType itemType
	{
		// Man and Woman models map by part, with Helmet and Armor both reported as Armor. Any
		// other model type is a Skin. A Man or Woman part outside these cases keeps the Armor
		// default.
		get
		{
			ItemType type = ItemType.Armor;
			
			if((modelType == ModelType.Man) || (modelType == ModelType.Woman))
			{
				if(modelPart == ModelPart.Weapon)
				{
					type = ItemType.Weapon;
				}
				else if(modelPart == ModelPart.Shield)
				{
					type = ItemType.Shield;
				}
				else if((modelPart == ModelPart.Armor) || (modelPart == ModelPart.Helmet))
				{
					type = ItemType.Armor;
				}
				else if(modelPart == ModelPart.Skill)
				{
					type = ItemType.Skill;	
				}
			}
			else
			{
				type = ItemType.Skin;
			}
			
			return type;
		}
	}

	public bool isAlreadyBurchased
	{
		// Ownership is looked up by itemId, which for equipment is the catalog entry's itemLevel
		// rather than the catalog index.
		get
		{
			bool result = false;
			
			switch(itemType)
			{
			case ItemType.Weapon:
				result = PlayerData.preferences.weaponsInfo.ContainsKey(itemId);
				break;
				
			case ItemType.Shield:
				result = PlayerData.preferences.shieldsInfo.ContainsKey(itemId);
				break;
				
			case ItemType.Armor:
				result = PlayerData.preferences.armorsInfo.ContainsKey(itemId);
				break;
				
			case ItemType.Skill:
				result = PlayerData.preferences.skillsInfo.ContainsKey(itemId);
				break;
				
			case ItemType.Skin:
				result = PlayerData.preferences.skinsInfo.ContainsKey(itemId);
				break;
			}
			
			return result;
		}
	}

	public bool isCanBePurchased
	{
		// Cost type 0 is checked against gold and 1 against crystals. A cost of 0 or -1, which
		// currentCost gives for an owned idle item or a maxed skill, always yields false. Example:
		// cost 300 with 250 gold gives false.
		get
		{
			bool result = false;
			int costType = this.costType;
			int cost = currentCost;
			
			if(cost > 0)
			{
				if(costType == 0)
				{
					result = (cost <= PlayerData.preferences.goldCount);
				}
				else if(costType == 1)
				{
					result = (cost <= PlayerData.preferences.crystallsCount);
				}
			}
			
			return result;
		}
	}

	public bool isNextUpgradeExist
	{
		// For equipment the item must be owned and satisfy catalogIndex*4 + level <= (catalog
		// length - 1)*4 + 4. With 10 entries, index 9 at level 4 gives 36 + 4 = 40 <= 40, which is
		// true. The skill case indexes skillsInfo without a ContainsKey check, so it expects the
		// skill to be owned.
		get
		{
			switch(itemType)
			{
			case ItemType.Weapon:
                                if (PlayerData.preferences.weaponsInfo.ContainsKey(itemId) && ((catalogIndex * 4) + (PlayerData.preferences.weaponsInfo[itemId].level)) <= ((WeaponCatalog.catalog.Length - 1) * 4) + 4)
                {
					return true;
				}
				break;

			case ItemType.Shield:
                                if (PlayerData.preferences.shieldsInfo.ContainsKey(itemId) && (catalogIndex * 4 + PlayerData.preferences.shieldsInfo[itemId].level) <= ((ShieldCatalog.catalog.Length - 1) * 4) + 4)
                {
					return true;
				}
				break;
				
			case ItemType.Armor:
                                if (PlayerData.preferences.armorsInfo.ContainsKey(itemId) && (catalogIndex * 4 + PlayerData.preferences.armorsInfo[itemId].level) <= ((ArmorCatalog.catalog.Length - 1) * 4) + 4)
                {
					return true;
				}
				break;
			
			case ItemType.Skill:
				if(PlayerData.preferences.skillsInfo[itemId].level < CardsCatalog.cards[catalogIndex].levels.Length)
				{
					return true;
				}
				break;
			}
			
			return false;
		}
	}

	public int getNextUpgradeCost
	{
		// Equipment returns the stored nextUpgradeCost of the owned entry, skills use currentCost,
		// and unowned equipment or skins return 0.
		get
		{
			switch(itemType)
			{
			case ItemType.Weapon:
				if(PlayerData.preferences.weaponsInfo.ContainsKey(itemId))
				{
					return PlayerData.preferences.weaponsInfo[itemId].nextUpgradeCost;
				}
				break;
				
			case ItemType.Shield:
				if(PlayerData.preferences.shieldsInfo.ContainsKey(itemId))
				{
					return PlayerData.preferences.shieldsInfo[itemId].nextUpgradeCost;
				}
				break;
				
			case ItemType.Armor:
				if(PlayerData.preferences.armorsInfo.ContainsKey(itemId))
				{
					return PlayerData.preferences.armorsInfo[itemId].nextUpgradeCost;
				}
				break;
			
			case ItemType.Skill:
				return currentCost;
			}
			
			return 0;	
		}
	}

	public bool isCanBeUpgraded
	{
		get
		{
			// True only when the item is owned and currentCost is positive and affordable in its
			// cost type.
			return (isAlreadyBurchased && isCanBePurchased);
		}
	}

	public bool isCanBeForcePurchased
	{
		get
		{
			return true;
		}
	}

	public bool isUpgradingNow
	{
		// The dictionaries are indexed only after isAlreadyBurchased has found itemId in the same
		// dictionary, so the key is present.
		get
		{
			bool result = false;
			if(isAlreadyBurchased)
			{
				switch(itemType)
				{
				case ItemType.Weapon:
					result = PlayerData.preferences.weaponsInfo[itemId].is_upgrading;
					break;
					
				case ItemType.Shield:
					result = PlayerData.preferences.shieldsInfo[itemId].is_upgrading;
					break;
					
				case ItemType.Armor:
					result = PlayerData.preferences.armorsInfo[itemId].is_upgrading;
					break;
				
				case ItemType.Skill:
					result = PlayerData.preferences.skillsInfo[itemId].is_upgrading;
					break;
					
				case ItemType.Skin:
					result = PlayerData.preferences.skinsInfo[itemId].is_upgrading;
					break;
				}
			}
			
			return result;
		}
	}

	public bool isCanBeUquipped
	{
		// Owned equipment can be equipped only while it is not upgrading; owned skills and skins
		// always can.
		get
		{
			bool result = false;
			if(isAlreadyBurchased)
			{
				switch(itemType)
				{
				case ItemType.Weapon:
				case ItemType.Shield:
				case ItemType.Armor:
					result = !isUpgradingNow;
					break;
				
				case ItemType.Skill:
					result = true;
					break;
					
				case ItemType.Skin:
					result = true;
					break;
				}
			}
			
			return result;
		}
	}

	public bool isEquipped
	{
		get
		{
			bool result = false;
			// Equipment and skin slots store catalog indices, so they are compared with
			// catalogIndex and not itemId; skills ask PlayerData whether they are active.
			switch(itemType)
			{
			case ItemType.Weapon:
				result = PlayerData.preferences.equippedWeapon == catalogIndex;
				break;
				
			case ItemType.Shield:
				result = PlayerData.preferences.equippedShield == catalogIndex;
				break;
				
			case ItemType.Armor:
				result = PlayerData.preferences.equippedArmor == catalogIndex;
				break;
			
			case ItemType.Skill:
				result = PlayerData.IsSkillActive(catalogIndex);
				break;
				
			case ItemType.Skin:
				result = PlayerData.preferences.equippedSkin == catalogIndex;
				break;
			}
			
			return result;
		}
	}

	public int itemLevel
	{
		// Defaults to 1 when not owned. Only the Helmet part reads armorsInfo, so an item built
		// with the Armor part reports 1.
		get
		{
			int result = 1;
			
			if(modelPart == ModelPart.Skill)
			{
				if(isAlreadyBurchased)
				{
					result = PlayerData.preferences.skillsInfo[itemId].level;
				}
			}
			else if(modelPart == ModelPart.Weapon)
			{
				if(isAlreadyBurchased)
				{
					result = PlayerData.preferences.weaponsInfo[itemId].level;
				}
			}
			else if(modelPart == ModelPart.Shield)
			{
				if(isAlreadyBurchased)
				{
					result = PlayerData.preferences.shieldsInfo[itemId].level;
				}
			}
			else if(modelPart == ModelPart.Helmet)
			{
				if(isAlreadyBurchased)
				{
					result = PlayerData.preferences.armorsInfo[itemId].level;
				}
			}
			
			return result;
		}
	}

	public int itemId
	{
		get
		{
			// Equipment ids come from the catalog entry's itemLevel field, and skills and skins
			// use catalogIndex. This id is the key into the player's info dictionaries.
			int result = 0;
			
			switch(itemType)
			{
			case ItemType.Weapon:
				result = WeaponCatalog.catalog[catalogIndex].itemLevel;
				break;
				
			case ItemType.Shield:
				result = ShieldCatalog.catalog[catalogIndex].itemLevel;
				break;
				
			case ItemType.Armor:
				result = ArmorCatalog.catalog[catalogIndex].itemLevel;
				break;
				
			case ItemType.Skill:
				result = catalogIndex;
				break;
				
			case ItemType.Skin:
				result = catalogIndex;
				break;
			}
			
			return result;
		}
	}

	//Returns damage for swords and defence for armors
	public int showPerfomance
	{
		// While an upgrade runs only the base catalog value is shown; otherwise each level above 1
		// adds 50. For example, base 120 at level 3 shows 120 + 2*50 = 220. Skills and skins show
		// 0.
		get
		{
			int result = 0;
			
			switch(itemType)
			{
			case ItemType.Weapon:
				if(isUpgradingNow)
				{
					result = WeaponCatalog.catalog[catalogIndex].showDamage;
				}
				else
				{
					result = WeaponCatalog.catalog[catalogIndex].showDamage + (itemLevel - 1) * 50;
				}
				break;
				
			case ItemType.Shield:
				if(isUpgradingNow)
				{
					result = ShieldCatalog.catalog[catalogIndex].showDefence;
				}
				else
				{
					result = ShieldCatalog.catalog[catalogIndex].showDefence + (itemLevel - 1) * 50;
				}
				break;
				
			case ItemType.Armor:
				if(isUpgradingNow)
				{
					result = ArmorCatalog.catalog[catalogIndex].showDefence;
				}
				else
				{
					result = ArmorCatalog.catalog[catalogIndex].showDefence + (itemLevel - 1) * 50;
				}
				break;
			}
			
			return result;
		}
	}

	/// <summary>
	/// Describes what should we show near perfomance string.
	/// 
	/// 0 means nothing.
	/// 1 means damage.
	/// 2 means defence.
	/// </summary>
	public int perfomanceType
	{
		get
		{
			int result = 0;
			
			switch(itemType)
			{
			case ItemType.Weapon:
				result = 1;
				break;
				
			case ItemType.Shield:
			case ItemType.Armor:
				result = 2;
				break;
				
			}
			
			return result;
		}
	}

	public int shopGoldCost
	{
		// Only the Armor part reads ArmorCatalog, so a Helmet item reports 0. An owned skill gives
		// the cost of the entry at its current level, or -1 once its level reaches the card's
		// level count. An unowned skill gives the first level's cost.
		get
		{
			int result = 0;
			
			if((modelType == ModelType.Man) || (modelType == ModelType.Woman))
			{
				if(modelPart == ModelPart.Weapon)
				{
					result = WeaponCatalog.catalog[catalogIndex].upgradeCost;
				}
				else if(modelPart == ModelPart.Shield)
				{
					result = ShieldCatalog.catalog[catalogIndex].upgradeCost;
				}
				else if(modelPart == ModelPart.Armor)
				{
					result = ArmorCatalog.catalog[catalogIndex].upgradeCost;
				}
				else if(modelPart == ModelPart.Skill)
				{
					CardsCatalog.CardParams skillParams = CardsCatalog.cards[catalogIndex];

					if(isAlreadyBurchased)
					{
						InventoryHelper.ItemInfo skillItemInfo = PlayerData.preferences.skillsInfo[itemId];
						if(skillItemInfo.level < skillParams.levels.Length)
						{
							result = skillParams.levels[skillItemInfo.level].upgradeCost;
						}
						else
						{
							result = -1;
						}
					}
					else
					{
						result = skillParams.levels[0].upgradeCost;
					}
				}
			}
			else
			{
				result = SkinCatalog.catalog[catalogIndex].cost;
			}
			
			return result;
		}
	}

	//Either current upgrade cost for an item that's possible to upgrade or full price
	public int currentCost
	{
		// Owned equipment costs 0 unless upgrading, when the remaining time is priced in crystals
		// by InventoryHelper. Unowned items cost their catalog price. A maxed skill gives -1, and
		// an owned skin gives 0.
		get
		{
			int result = 0;
			
			switch(itemType)
			{
			case ItemType.Weapon:
                WeaponCatalog weapon_catalog = WeaponCatalog.catalog[catalogIndex];
				if(isAlreadyBurchased)
				{
					if(isUpgradingNow)
					{
						result = InventoryHelper.GetTimeCrystallCost(weapon_catalog.crystalsToUpgrade, weapon_catalog.secondsToUpgrade, remainSecondsToUpgrade);
					}
				}
				else
				{
					result = weapon_catalog.upgradeCost;
				}
				break;
				
			case ItemType.Shield:
                ShieldCatalog shield_catalog = ShieldCatalog.catalog[catalogIndex];
				if(isAlreadyBurchased)
				{
					if(isUpgradingNow)
					{
						result = InventoryHelper.GetTimeCrystallCost(shield_catalog.crystalsToUpgrade, shield_catalog.secondsToUpgrade, remainSecondsToUpgrade);
					}
				}
				else
				{
					result = shield_catalog.upgradeCost;
				}
				break;
				
			case ItemType.Armor:
                ArmorCatalog armor_catalog = ArmorCatalog.catalog[catalogIndex];
				if(isAlreadyBurchased)
				{
					if(isUpgradingNow)
					{
						result = InventoryHelper.GetTimeCrystallCost(armor_catalog.crystalsToUpgrade, armor_catalog.secondsToUpgrade, remainSecondsToUpgrade);
					}
				}
				else
				{
					result = armor_catalog.upgradeCost;
				}
				break;
				
			case ItemType.Skill:
                CardsCatalog.CardParams skill_params = CardsCatalog.cards[catalogIndex];
				if(isAlreadyBurchased)
				{
					InventoryHelper.ItemInfo skillItemInfo = PlayerData.preferences.skillsInfo[itemId];
					
					if(skillItemInfo.level < skill_params.levels.Length)
					{
						if(isUpgradingNow)
						{
							result = InventoryHelper.GetTimeCrystallCost(skillItemInfo);
						}
						else
						{
                            result = skill_params.levels[skillItemInfo.level].upgradeCost;
						}
					}
					else
					{
						result = -1;
					}
				}
				else
				{
					result = skill_params.levels[0].upgradeCost;
				}
				break;
				
			case ItemType.Skin:
				if(!isAlreadyBurchased)
				{
					result = SkinCatalog.catalog[catalogIndex].cost;
				}
				break;
			}
			
			return result;
		}
	}

	public int costType
	{
		// 0 means gold and 1 means crystals, as read by isCanBePurchased. Any running upgrade is
		// paid in crystals. Otherwise a skill takes the cost type of its current level entry, and
		// a maxed skill keeps 0.
		get
		{
			int result = 0;

			switch(itemType)
			{
			case ItemType.Weapon:
			case ItemType.Shield:
			case ItemType.Armor:
				
				if(isUpgradingNow)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
				break;
				
			case ItemType.Skill:
				if(isUpgradingNow)
				{
					result = 1;
				}
				else
				{
					CardsCatalog.CardParams skill_params = CardsCatalog.cards[catalogIndex];
					if(isAlreadyBurchased && PlayerData.preferences.skillsInfo.ContainsKey(itemId))
					{
						InventoryHelper.ItemInfo skillItemInfo = PlayerData.preferences.skillsInfo[itemId];
						
						if(skill_params.levels.Length > skillItemInfo.level)
						{
                            result = skill_params.levels[skillItemInfo.level].costType;
						}
					}
					else
					{
                        result = skill_params.levels[0].costType;
					}
				}
				break;
			
			case ItemType.Skin:
				result = SkinCatalog.catalog[catalogIndex].costType;
				break;
			}
			
			return result;
		}
	}

	public string requirementsLocalizedText
	{
		get
		{
			// Equipment shows the empty placeholder text. Skins put their name in place of "#" and
			// add a second line from SkinCatalog.GetNeedPoints; skills return an empty string.
			switch(itemType)
			{
			case ItemType.Weapon:
			case ItemType.Shield:
			case ItemType.Armor:
				return Localizations.GetString(LocalizationEnum.empty_UITextField, 0);
				
			case ItemType.Skin:
				string skinName = GetLocalizedName();
				string postfix = Localizations.GetString(LocalizationEnum.to_use_skin, 0).Replace("#", skinName);
				return postfix + "\n" + SkinCatalog.GetNeedPoints(itemId);
			
			default:
				return string.Empty;
			}
		}
	}

	public bool isItemAvailable
	{
		get
		{
			// Owning an item makes it available whatever the catalog says; skills always count as
			// available.
			bool result = true;
			
			switch(itemType)
			{
			case ItemType.Weapon:
				result = (WeaponCatalog.IsItemAvailable(catalogIndex) || isAlreadyBurchased);
				break;
				
			case ItemType.Shield:
				result = (ShieldCatalog.IsItemAvailable(catalogIndex) || isAlreadyBurchased);
				break;
				
			case ItemType.Armor:
				result = (ArmorCatalog.IsItemAvailable(catalogIndex) || isAlreadyBurchased);
				break;
				
			case ItemType.Skin:
				result = (SkinCatalog.IsItemAvailable(catalogIndex) || isAlreadyBurchased);
				break;
			}
			
			return result;
		}
	}

	public int secondsToUpgrade
	{
		get
		{
			int result = 0;
			
			switch(itemType)
			{
			case ItemType.Weapon:
				result = WeaponCatalog.catalog[catalogIndex].secondsToUpgrade;
				break;
				
			case ItemType.Shield:
				result = ShieldCatalog.catalog[catalogIndex].secondsToUpgrade;
				break;
				
			case ItemType.Armor:
				result = ArmorCatalog.catalog[catalogIndex].secondsToUpgrade;
				break;
				
			case ItemType.Skill:
				// The skill's current level is used as the index into its levels. For example,
				// level 2 reads levels[2], and an unowned skill reads levels[1] because itemLevel
				// defaults to 1.
				result = CardsCatalog.cards[catalogIndex].levels[this.itemLevel].secondsToUpgrade;
				break;
				
			case ItemType.Skin:
				result = SkinCatalog.catalog[catalogIndex].secondsToUpgrade;
				break;
			}
			
			return result;
		}
	}

	public int remainSecondsToUpgrade
	{
		get
		{
			// The remaining time is read from the player's info only while an upgrade runs;
			// otherwise, and always for skins, the value is 0.
			int result = 0;
			
			if(isUpgradingNow)
			{
				switch(itemType)
				{
				case ItemType.Weapon:
					result = PlayerData.preferences.weaponsInfo[itemId].secondsToUpgrade;
					break;
					
				case ItemType.Shield:
					result = PlayerData.preferences.shieldsInfo[itemId].secondsToUpgrade;
					break;
					
				case ItemType.Armor:
					result = PlayerData.preferences.armorsInfo[itemId].secondsToUpgrade;
					break;

				case ItemType.Skill:
					result = PlayerData.preferences.skillsInfo[itemId].secondsToUpgrade;
					break;
				}
			}
			
			return result;
		}
	}

	public int catalogIndex
	{
		get
		{
            // -1 marks the index as unresolved. Weapon and shield searches leave it at -1 when no
            // skin matches, so they run again on the next read.
            if (_catalogIndex < 0)
            {
                if ((modelType == ModelType.Man) || (modelType == ModelType.Woman))
                {
                    if (modelPart == ModelPart.Weapon)
                    {
                        for (int i = 0; i < WeaponCatalog.catalog.Length && (_catalogIndex < 0); ++i)
                        {
                            if (WeaponCatalog.catalog[i].skin == skinNumber)
                            {
                                _catalogIndex = i;
                                break;
                            }
                        }
                    }
                    else if (modelPart == ModelPart.Shield)
                    {
                        for (int i = 0; i < ShieldCatalog.catalog.Length && (_catalogIndex < 0); ++i)
                        {
                            if (ShieldCatalog.catalog[i].skin == skinNumber)
                            {
                                _catalogIndex = i;
                                break;
                            }
                        }
                    }
                    else if (modelPart == ModelPart.Helmet)
                    {
                        // Helmets default to 0 before searching, so an unmatched helmet skin
                        // resolves to the first armor entry and is cached.
                        _catalogIndex = 0;
                        for (int i = 0; i < ArmorCatalog.catalog.Length; ++i)
                        {
                            if (ArmorCatalog.catalog[i].helmetSkin == skinNumber)
                            {
                                _catalogIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Armor and Skill parts use skinNumber directly as the index.
                        _catalogIndex = skinNumber;
                    }
                }
                else
                {
                    // For skins the entry is matched by the numeric value of modelType, falling
                    // back to entry 0.
                    _catalogIndex = 0;
                    for (int i = 0; i < SkinCatalog.catalog.Length; ++i)
                    {
                        if (SkinCatalog.catalog[i].skin == (int)modelType)
                        {
                            _catalogIndex = i;
                            break;
                        }
                    }
                }
            }

			return _catalogIndex;
		}
	}
	
	public bool isSkin
	{
		get
		{
			// Equivalent to itemType == ItemType.Skin.
			return ((modelType == ModelType.Man) || (modelType == ModelType.Woman)) ? false : true;
		}
	}

	private void CheckAndFixIntegrity()
	{
		// Colours are initialized before modelsSet is read. Every path and colour getter calls
		// this method, so it must run before any ColorsMeta lookup.
		ColorsMeta.InitColors();

		// The fields are clamped in place, so the change persists. For example, with 4 skins for
		// the part, skinNumber 7 becomes 3. An out-of-range colour, such as 5 with 3 colours,
		// resets to 0 rather than to the last colour.
		if((int)modelType >= ColorsMeta.modelsSet.Length)
		{
			modelType = (ModelType)(ColorsMeta.modelsSet.Length - 1);
		}

		if(skinNumber >= ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart].Length)
		{
			skinNumber = ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart].Length - 1;
		}
		
		if(skinColor >= ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart][skinNumber].colorSet.Length)
		{
			skinColor = 0;
		}		
	}

	/// <summary>
	/// This list is derived from ColorsMeta, so it is excluded from XML serialization.
	/// </summary>
	[XmlIgnore]
	public ColorsMeta.PickerColor[] skinColors
	{
		get
		{
			CheckAndFixIntegrity();
			return ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart][skinNumber].colorSet;
		}
	}

	public int borderColor
	{
		get
		{
			// Clamping first keeps skinNumber and skinColor within the colorSet array before
			// indexing it.
			CheckAndFixIntegrity();
			return ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart][skinNumber].colorSet[skinColor].borderColor;
		}
	}

	public Color innerColor
	{
		get
		{
			// Same clamping as borderColor, reading the inner colour of the selected colour entry.
			CheckAndFixIntegrity();
			return ColorsMeta.modelsSet[(int)modelType].skinSet[(int)modelPart][skinNumber].colorSet[skinColor].innerColor;
		}
	}
}
