/*
 * Holds lazily loaded character and weapon materials for skins and applies them to renderers. The
 * first Awake of any instance fills four static tables (male and female, body and weapon) with
 * resource paths in a high- or low-resolution folder. A MaterialGetter loads its material only
 * when first read and then caches it. ApplySkin picks a table by gender and skin index and assigns
 * the materials to renderers, UnloadMaterials drops cached materials outside given index lists,
 * and GetModelFolderPathBySkinId maps a skin to its prefab folder.
 */
using UnityEngine;

public class SkinSwitcher : MonoBehaviour
{
	public int skinIndex;
	
	public Renderer[] characterPartsRenderer;
	public Renderer[] weaponPartsRenderer;

	/// <summary>
	/// Shared by all instances and indexed by skin. Male tables have 15 entries: 0 to 9 use the
	/// shared base folders and 10 to 14 each have their own. Female tables have 12 entries, with
	/// paths only for 0 to 9.
	/// </summary>
	public static SkinSwitcher.MaterialGetter[] charactersMaterials;
	public static SkinSwitcher.MaterialGetter[] charactersMaterialsWoman;
	public static SkinSwitcher.MaterialGetter[] weaponsMaterials;
	public static SkinSwitcher.MaterialGetter[] weaponsMaterialsWoman;

	/// <summary>
	/// Set only on the instance whose Awake builds the tables; on every other instance it stays
	/// empty.
	/// </summary>
	public string resolutionChoise = string.Empty;

	private void Awake()
	{
		// A null table means the paths are not built yet; later instances skip the whole block.
		if(charactersMaterials == null)
		{
			// systemMemorySize is in megabytes, so more than 512 MB, or any iPhone build, selects
			// the HighResolution folders.
			if(SystemInfo.systemMemorySize > 512 || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				resolutionChoise = "HighResolution";
			}
			else
			{
				resolutionChoise = "LowResolution";
			}

			charactersMaterials = new MaterialGetter[15];
			for (int i = 0; i < 15; i++)
			{
				charactersMaterials[i] = new MaterialGetter();
			}
			charactersMaterials[0].materialPath = "Character_new/Materials/Character/" + resolutionChoise + "/char_01_black";
			charactersMaterials[1].materialPath = "Character_new/Materials/Character/" + resolutionChoise + "/char_01_gold";
			charactersMaterials[2].materialPath = "Character_new/Materials/Character/" + resolutionChoise + "/char_01_green";
			charactersMaterials[3].materialPath = "Character_new/Materials/Character/" + resolutionChoise + "/char_01_red";
			charactersMaterials[4].materialPath = "Character_new/Materials/Character/" + resolutionChoise + "/char_01_violet";
			charactersMaterials[5].materialPath = "Character_new/Materials/Character/" + resolutionChoise + "/char_02_black";
			charactersMaterials[6].materialPath = "Character_new/Materials/Character/" + resolutionChoise + "/char_02_blue";
			charactersMaterials[7].materialPath = "Character_new/Materials/Character/" + resolutionChoise + "/char_02_gold";
			charactersMaterials[8].materialPath = "Character_new/Materials/Character/" + resolutionChoise + "/char_02_mint";
			charactersMaterials[9].materialPath = "Character_new/Materials/Character/" + resolutionChoise + "/char_02_orange";
			charactersMaterials[10].materialPath = "Characters/Wooden/Materials/Character/" + resolutionChoise + "/wood_char";
			charactersMaterials[11].materialPath = "Characters/Skeleton/Materials/Character/" + resolutionChoise + "/SkeletonBody";
			charactersMaterials[12].materialPath = "Characters/Ork/Materials/Character/" + resolutionChoise + "/OrkBody";
			charactersMaterials[13].materialPath = "Characters/Egipt/Materials/Character/" + resolutionChoise + "/EgiptBody";
			charactersMaterials[14].materialPath = "Characters/Bull/Materials/Character/" + resolutionChoise + "/BullBody";
			// Entries 10 and 11 get no path. ApplySkin sends skins 10 and up to the male tables,
			// so these entries are not read there.
			charactersMaterialsWoman = new MaterialGetter[12];
			for (int i = 0; i < 12; i++)
			{
				charactersMaterialsWoman[i] = new MaterialGetter();
			}
			charactersMaterialsWoman[0].materialPath = "Characters/GirlNormal/Materials/Character/" + resolutionChoise + "/char_01_black";
			charactersMaterialsWoman[1].materialPath = "Characters/GirlNormal/Materials/Character/" + resolutionChoise + "/char_01_gold";
			charactersMaterialsWoman[2].materialPath = "Characters/GirlNormal/Materials/Character/" + resolutionChoise + "/char_01_green";
			charactersMaterialsWoman[3].materialPath = "Characters/GirlNormal/Materials/Character/" + resolutionChoise + "/char_01_red";
			charactersMaterialsWoman[4].materialPath = "Characters/GirlNormal/Materials/Character/" + resolutionChoise + "/char_01_violet";
			charactersMaterialsWoman[5].materialPath = "Characters/GirlNormal/Materials/Character/" + resolutionChoise + "/char_02_black";
			charactersMaterialsWoman[6].materialPath = "Characters/GirlNormal/Materials/Character/" + resolutionChoise + "/char_02_blue";
			charactersMaterialsWoman[7].materialPath = "Characters/GirlNormal/Materials/Character/" + resolutionChoise + "/char_02_gold";
			charactersMaterialsWoman[8].materialPath = "Characters/GirlNormal/Materials/Character/" + resolutionChoise + "/char_02_mint";
			charactersMaterialsWoman[9].materialPath = "Characters/GirlNormal/Materials/Character/" + resolutionChoise + "/char_02_orange";

			weaponsMaterials = new MaterialGetter[15];
			for (int i = 0; i < 15; i++)
			{
				weaponsMaterials[i] = new MaterialGetter();
			}
			weaponsMaterials[0].materialPath = "Character_new/Materials/Weapon/" + resolutionChoise + "/char_01_black_w";
			weaponsMaterials[1].materialPath = "Character_new/Materials/Weapon/" + resolutionChoise + "/char_01_gold_w";
			weaponsMaterials[2].materialPath = "Character_new/Materials/Weapon/" + resolutionChoise + "/char_01_green_w";
			weaponsMaterials[3].materialPath = "Character_new/Materials/Weapon/" + resolutionChoise + "/char_01_red_w";
			weaponsMaterials[4].materialPath = "Character_new/Materials/Weapon/" + resolutionChoise + "/char_01_violet_w";
			weaponsMaterials[5].materialPath = "Character_new/Materials/Weapon/" + resolutionChoise + "/char_02_black_w";
			weaponsMaterials[6].materialPath = "Character_new/Materials/Weapon/" + resolutionChoise + "/char_02_blue_w";
			weaponsMaterials[7].materialPath = "Character_new/Materials/Weapon/" + resolutionChoise + "/char_02_gold_w";
			weaponsMaterials[8].materialPath = "Character_new/Materials/Weapon/" + resolutionChoise + "/char_02_mint_w";
			weaponsMaterials[9].materialPath = "Character_new/Materials/Weapon/" + resolutionChoise + "/char_02_orange_w";
			weaponsMaterials[10].materialPath = "Characters/Wooden/Materials/Weapon/" + resolutionChoise + "/wood_weap";
			// Entries 11 to 14 share one path, so those four skins use the same weapon material
			// resource.
			weaponsMaterials[11].materialPath = "Characters/Skeleton/Materials/Weapon/" + resolutionChoise + "/SkeletonWeapon";
			weaponsMaterials[12].materialPath = "Characters/Skeleton/Materials/Weapon/" + resolutionChoise + "/SkeletonWeapon";
			weaponsMaterials[13].materialPath = "Characters/Skeleton/Materials/Weapon/" + resolutionChoise + "/SkeletonWeapon";
			weaponsMaterials[14].materialPath = "Characters/Skeleton/Materials/Weapon/" + resolutionChoise + "/SkeletonWeapon";
			weaponsMaterialsWoman = new MaterialGetter[12];
			for (int i = 0; i < 12; i++)
			{
				weaponsMaterialsWoman[i] = new MaterialGetter();
			}
			weaponsMaterialsWoman[0].materialPath = "Characters/GirlNormal/Materials/Weapon/" + resolutionChoise + "/char_01_black_w";
			weaponsMaterialsWoman[1].materialPath = "Characters/GirlNormal/Materials/Weapon/" + resolutionChoise + "/char_01_gold_w";
			weaponsMaterialsWoman[2].materialPath = "Characters/GirlNormal/Materials/Weapon/" + resolutionChoise + "/char_01_green_w";
			weaponsMaterialsWoman[3].materialPath = "Characters/GirlNormal/Materials/Weapon/" + resolutionChoise + "/char_01_red_w";
			weaponsMaterialsWoman[4].materialPath = "Characters/GirlNormal/Materials/Weapon/" + resolutionChoise + "/char_01_violet_w";
			weaponsMaterialsWoman[5].materialPath = "Characters/GirlNormal/Materials/Weapon/" + resolutionChoise + "/char_02_black_w";
			weaponsMaterialsWoman[6].materialPath = "Characters/GirlNormal/Materials/Weapon/" + resolutionChoise + "/char_02_blue_w";
			weaponsMaterialsWoman[7].materialPath = "Characters/GirlNormal/Materials/Weapon/" + resolutionChoise + "/char_02_gold_w";
			weaponsMaterialsWoman[8].materialPath = "Characters/GirlNormal/Materials/Weapon/" + resolutionChoise + "/char_02_mint_w";
			weaponsMaterialsWoman[9].materialPath = "Characters/GirlNormal/Materials/Weapon/" + resolutionChoise + "/char_02_orange_w";
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
	
	/// <summary>
	/// Drops the cached reference in each entry whose index is not listed. Male exceptions cover
	/// both male tables and female exceptions cover both female tables; exceptionMaterialsMan = {3}
	/// keeps body and weapon entry 3 and clears the rest. A cleared entry reloads from Resources on
	/// its next read. The tables must be built and both arrays non-null, or this throws
	/// NullReferenceException.
	/// </summary>
	public static void UnloadMaterials(int[] exceptionMaterialsMan, int[] exceptionMaterialsWoman)
	{
		for(int i = 0; i < charactersMaterials.Length; i++)
		{
			if(charactersMaterials[i] != null && charactersMaterials[i].storedMaterial != null)
			{
				bool canUnload = true;
				for (int j = 0; j < exceptionMaterialsMan.Length; j++)
				{
					if(i == exceptionMaterialsMan[j])
					{
						canUnload = false;
						break;
					}
				}
				if(canUnload)
				{
					charactersMaterials[i].storedMaterial = null;
				}
			}
		}

		for (int i = 0; i < charactersMaterialsWoman.Length; i++)
		{
			if (charactersMaterialsWoman[i] != null && charactersMaterialsWoman[i].storedMaterial != null)
			{
				bool canUnload = true;
				for (int j = 0; j < exceptionMaterialsWoman.Length; j++)
				{
					if (i == exceptionMaterialsWoman[j])
					{
						canUnload = false;
						break;
					}
				}
				if (canUnload)
				{
					charactersMaterialsWoman[i].storedMaterial = null;
				}
			}
		}

		for(int i = 0; i < weaponsMaterials.Length; i++)
		{
			if(weaponsMaterials[i] != null && weaponsMaterials[i].storedMaterial != null)
			{
				bool canUnload = true;
				for (int j = 0; j < exceptionMaterialsMan.Length; j++)
				{
					if(i == exceptionMaterialsMan[j])
					{
						canUnload = false;
						break;
					}
				}
				if(canUnload)
				{
					weaponsMaterials[i].storedMaterial = null;
				}
			}
		}

		for (int i = 0; i < weaponsMaterialsWoman.Length; i++)
		{
			if (weaponsMaterialsWoman[i] != null && weaponsMaterialsWoman[i].storedMaterial != null)
			{
				bool canUnload = true;
				for (int j = 0; j < exceptionMaterialsWoman.Length; j++)
				{
					if (i == exceptionMaterialsWoman[j])
					{
						canUnload = false;
						break;
					}
				}
				if (canUnload)
				{
					weaponsMaterialsWoman[i].storedMaterial = null;
				}
			}
		}
	}

	/// <summary>
	/// isMale must be exactly 1 to count as male; any other value with a skin below 10, negatives
	/// included, gives the female folder. Skins 10 to 14 ignore gender, and any other id falls back
	/// to the male folder.
	/// </summary>
	public static string GetModelFolderPathBySkinId(int skinId, int isMale)
	{
		if(skinId < 10)
		{
			if(isMale == 1)
			{
				return "Character_new/Prefabs/";
			}
			else
			{
				return "Characters/GirlNormal/Prefabs/";
			}
		}
		else if(skinId == 10)
		{
			return "Characters/Wooden/Prefabs/";
		}
		else if(skinId == 11)
		{
			return "Characters/Skeleton/Prefabs/";
		}
		else if(skinId == 12)
		{
			return "Characters/Ork/Prefabs/";
		}
		else if(skinId == 13)
		{
			return "Characters/Egipt/Prefabs/";
		}
		else if(skinId == 14)
		{
			return "Characters/Bull/Prefabs/";
		}
		return "Character_new/Prefabs/";
	}
	
	/// <summary>
	/// Bounds are checked against the 15-entry male table only; the female tables are read just for
	/// skins 0 to 9, inside their 12 entries. Skin 3 with isMale 0 uses female entry 3, while skin
	/// 12 with isMale 0 uses male entry 12. The first renderer's read loads the material and the
	/// rest reuse the cache.
	/// </summary>
	public void ApplySkin(int newSkinIndex, int isMale)
	{
		if (charactersMaterials != null && newSkinIndex >= 0 && newSkinIndex < charactersMaterials.Length)
		{
			if (characterPartsRenderer != null)
			{
				for (int i = 0; i < characterPartsRenderer.Length; i++)
				{
					if (isMale == 1 || newSkinIndex >= 10)
					{
						characterPartsRenderer[i].sharedMaterial = charactersMaterials[newSkinIndex].loadedMaterial;
					}
					else
					{
						characterPartsRenderer[i].sharedMaterial = charactersMaterialsWoman[newSkinIndex].loadedMaterial;
					}
				}
			}
			if (weaponPartsRenderer != null)
			{
				for (int i = 0; i < weaponPartsRenderer.Length; i++)
				{
					if (isMale == 1 || newSkinIndex >= 10)
					{
						weaponPartsRenderer[i].sharedMaterial = weaponsMaterials[newSkinIndex].loadedMaterial;
					}
					else
					{
						weaponPartsRenderer[i].sharedMaterial = weaponsMaterialsWoman[newSkinIndex].loadedMaterial;
					}
				}
			}
		}
	}

	/// <summary>
	/// Pairs a Resources path with its cached material. storedMaterial is public so UnloadMaterials
	/// can clear it directly.
	/// </summary>
	public class MaterialGetter
	{
		public string materialPath;
		public Material storedMaterial;

		public Material loadedMaterial
		{
			get
			{
				// Loads on first read and again after a clear. If the path holds no Material, the
				// as-cast yields null, nothing is cached, and every later read retries. Unity's
				// equality also treats a destroyed material as null, so it is loaded again.
				if (storedMaterial == null)
				{
					storedMaterial = Resources.Load(materialPath) as Material;
				}
				return storedMaterial;
			}

			// Setting replaces the cache; setting null makes the next read reload from
			// materialPath.
			set
			{
				storedMaterial = value;
			}
		}
	}
}
