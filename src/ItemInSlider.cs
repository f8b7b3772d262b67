/*
 * Shows one equipment item in a slider. It starts with a placeholder sprite, then loads a 3D model
 * from an asset bundle once the slot's x scale reaches 0.5, adding a shadow and a green +stat
 * label. The model is built at once if the bundle is loaded, otherwise in an async material
 * callback. OnDisable unloads everything and shows the placeholder again, and ReloadObject
 * rebuilds the model in place. isItemLoaded, isAsyncLoadingInProgress and itemObject together
 * track the slot's stage.
 */
using UnityEngine;

public class ItemInSlider : MonoBehaviour {

	private Transform mainTransform;
	public EquipmentData itemSkin;
	public bool isItemLoaded;
	public GameObject dummyObject;
	public GameObject itemObject;
	public GameObject paramLabel;
	public int itemIndex;

	public bool isAsyncLoadingInProgress;

	/// <summary>
	/// The placeholder is created only once. Its picture follows the skin's model part, or
	/// dummyType when no skin is given. Later steps show and hide dummyObject, so this must run
	/// first.
	/// </summary>
	public void InitItem(EquipmentData newSkin = null, int index = 0, ModelPart dummyType = ModelPart.Armor) {
		itemIndex = index;
		itemSkin = newSkin;
		if (dummyObject == null) {
			if (itemSkin != null) {
				CreateDummySprite(itemSkin.modelPart, itemIndex);
			} else {
				CreateDummySprite(dummyType, itemIndex);
			}
		}
	}

	/// <summary>
	/// Any part other than weapon or shield, helmets included, gets the armor picture.
	/// </summary>
	public void CreateDummySprite(ModelPart dummyType, int index = 0) {
		itemIndex = index;
		string dummyTexture = "no_armor.png";
		if (dummyType == ModelPart.Weapon) {
			dummyTexture = "no_sword.png";
		} else if (dummyType == ModelPart.Shield) {
			dummyTexture = "no_shield.png";
		}
		dummyObject = SpriteCreator.CreateSpriteFromAtlas("DummyObject", "Atlases/Interface3", dummyTexture, 1f);
		dummyObject.transform.parent = transform;
		dummyObject.transform.localScale = Vector3.one;
		dummyObject.transform.localPosition = Vector3.zero;
		dummyObject.layer = LayerMask.NameToLayer("Interface");
	}

	public void LoadObject() {
		if (itemSkin != null) {
			// Blue and Woman models load only once bought. Otherwise the method returns before
			// isItemLoaded is set, so Update tries again every frame.
			if ((itemSkin.modelType == ModelType.Blue) || (itemSkin.modelType == ModelType.Woman)) {
				if (!itemSkin.isAlreadyBurchased) {
					return;
				}
			}
			// If the player's armor is Blue or Woman and this skin is the other of the two, the
			// skin's modelType is overwritten on itemSkin to match the player's.
			if (itemSkin != null && (itemSkin.modelType == ModelType.Blue || itemSkin.modelType == ModelType.Woman) && itemSkin.modelType != PlayerData.preferences.skins.armorSkin.modelType && (PlayerData.preferences.skins.armorSkin.modelType == ModelType.Blue || PlayerData.preferences.skins.armorSkin.modelType == ModelType.Woman))
			{
				itemSkin.modelType = PlayerData.preferences.skins.armorSkin.modelType;
			}
			if (itemObject == null) {
				// This is set before loading so Update does not start a second load while the
				// async callback is pending.
				isItemLoaded = true;
				if (BundleManager.IsBundleAlreadyLoaded(itemSkin.GetBundleName())) {
					dummyObject.SetActive(false);
					CreateModel(itemSkin.GetMaterial());
				} else {
					isAsyncLoadingInProgress = true;
					itemSkin.GetMaterialAsync(delegate (Material loadedMaterial) {
						isAsyncLoadingInProgress = false;
						dummyObject.SetActive(false);
						CreateModel(loadedMaterial);
					});
				}
			} else {
				// An existing model is simply shown again.
				itemObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Expects the item's bundle to be loaded. Instantiates the damage state 0 prefab, applies the
	/// material, then places the model by part with its own offset, angle, shadow and stat label.
	/// </summary>
	public void CreateModel(Material materialForModel) {
		AssetBundle model = BundleManager.GetAssetBundle(itemSkin.GetBundleName());
		itemObject = Instantiate(model.LoadAsset(itemSkin.GetPrefabPath() + "Damage_state_0.prefab") as GameObject) as GameObject;
		itemObject.GetComponent<Renderer>().sharedMaterial = materialForModel;
		itemObject.transform.parent = transform;
		itemObject.transform.localScale = new Vector3(2.3f, 2.3f, 2.3f);
		if (itemSkin.modelPart == ModelPart.Weapon) {
			itemObject.transform.localPosition = new Vector3(-0.57f, -0.4f, 0f);
			itemObject.transform.localEulerAngles = new Vector3(0f, 0f, 318f);

			GameObject shadow = SpriteCreator.CreateSpriteFromAtlas("Shadow", "Atlases/Interface3", "shadow_sword.png", 2f);
			shadow.transform.parent = itemObject.transform;
			shadow.transform.localScale = new Vector3(0.434f, 0.434f, 0.434f);
			shadow.transform.localPosition = new Vector3(0.195f, 0.156f, 0f);
			shadow.layer = LayerMask.NameToLayer("Interface");

			// A regular item shows the stat of the catalog entry at itemIndex. A skin starts at 0
			// and takes the best owned level found below.
			int paramValue = itemSkin.isSkin ? 0 : WeaponCatalog.catalog[itemIndex].showDamage;
			if (itemSkin.isSkin) {
				// Scanning from the last entry picks the highest owned level that is not
				// upgrading; if none, the value stays 0.
				for (int i = WeaponCatalog.catalog.Length - 1; i >= 0; i--) {
					if(PlayerData.preferences.weaponsInfo.ContainsKey(WeaponCatalog.catalog[i].itemLevel)){
						if(!PlayerData.preferences.weaponsInfo[WeaponCatalog.catalog[i].itemLevel].is_upgrading){
							paramValue = WeaponCatalog.catalog[i].showDamage;
							break;
						}
					}
				}
			}

			paramLabel = SpriteCreator.createTextLabel("param", "+" + paramValue, 0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(0f,0.294117657f,0f,1f), null);
			ZeroLevelMenu.SetParentAndPosition(gameObject, paramLabel, new Vector3(0.48f, -0.5f, -0.5f), false);
			paramLabel.layer = LayerMask.NameToLayer("Interface");
			paramLabel.transform.localScale = Vector3.one;
			
		} else if (itemSkin.modelPart == ModelPart.Shield) {
			itemObject.transform.localPosition = new Vector3(-0.25f, 0f, 0f);
			itemObject.transform.localEulerAngles = new Vector3(0f, 170f, 0f);

			GameObject shadow = SpriteCreator.CreateSpriteFromAtlas("Shadow", "Atlases/Interface3", "shadow_shield.png", 2f);
			shadow.transform.parent = itemObject.transform;
			shadow.transform.localScale = new Vector3(0.434f, 0.434f, 0.434f);
			shadow.transform.localPosition = new Vector3(0f, -0.182f, 0f);
			shadow.gameObject.layer = LayerMask.NameToLayer("Interface");

			// Works like the weapon case: a skin shows the defence of the highest-level owned
			// shield that is not upgrading, or 0 if there is none.
			int paramValue = itemSkin.isSkin ? 0 : ShieldCatalog.catalog[itemIndex].showDefence;
			if (itemSkin.isSkin) {
				for (int i = ShieldCatalog.catalog.Length - 1; i >= 0; i--) {
					if(PlayerData.preferences.shieldsInfo.ContainsKey(ShieldCatalog.catalog[i].itemLevel)){
						if(!PlayerData.preferences.shieldsInfo[ShieldCatalog.catalog[i].itemLevel].is_upgrading){
							paramValue = ShieldCatalog.catalog[i].showDefence;
							break;
						}
					}
				}
			}

			paramLabel = SpriteCreator.createTextLabel("param", "+" + paramValue, 0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(0f,0.294117657f,0f,1f), null);
			ZeroLevelMenu.SetParentAndPosition(gameObject, paramLabel, new Vector3(0.48f, -0.5f, -0.5f), false);
			paramLabel.layer = LayerMask.NameToLayer("Interface");
			paramLabel.transform.localScale = Vector3.one;
		} else if (itemSkin.modelPart == ModelPart.Helmet) {
			// Helmets are drawn 10% larger than other parts, at 2.53 per axis.
			itemObject.transform.localScale = new Vector3(2.3f, 2.3f, 2.3f) * 1.1f;
			itemObject.transform.localPosition = new Vector3(-0.25f, -0.45f, 0f);
			itemObject.transform.localEulerAngles = new Vector3(0f, 155f, 0f);

			GameObject shadow = SpriteCreator.CreateSpriteFromAtlas("Shadow", "Atlases/Interface3", "shadow_helmet.png", 2f);
			shadow.transform.parent = itemObject.transform;
			shadow.transform.localScale = new Vector3(0.434f, 0.434f, 0.434f);
			shadow.transform.localPosition = new Vector3(0f, 0f, 0f);
			shadow.layer = LayerMask.NameToLayer("Interface");

			// Helmets read their defence from ArmorCatalog, with the same rule for skins.
			int paramValue = 0;
			if (!itemSkin.isSkin) {
				paramValue = ArmorCatalog.catalog[itemIndex].showDefence;
			} else {
				for (int i = ArmorCatalog.catalog.Length - 1; i >= 0; i--) {
					if(PlayerData.preferences.armorsInfo.ContainsKey(ArmorCatalog.catalog[i].itemLevel)){
						if(!PlayerData.preferences.armorsInfo[ArmorCatalog.catalog[i].itemLevel].is_upgrading){
							paramValue = ArmorCatalog.catalog[i].showDefence;
							break;
						}
					}
				}
			}

			paramLabel = SpriteCreator.createTextLabel("param", "+" + paramValue, 0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(0f,0.294117657f,0f,1f), null);
			ZeroLevelMenu.SetParentAndPosition(gameObject, paramLabel, new Vector3(0.48f, -0.5f, -0.5f), false);
			paramLabel.layer = LayerMask.NameToLayer("Interface");
			paramLabel.transform.localScale = Vector3.one;
		}
		itemObject.layer = LayerMask.NameToLayer("Interface");

		// On low-RAM devices outside the editor, the bundle's timeToUnload is set to 1 once the
		// model is built.
		if (!Application.isEditor && BaseFunctions.IsLowRAMDevice()) {
			BundleManager.loadedBundles[itemSkin.GetBundleName()].timeToUnload = 1f;
		}
	}

	/// <summary>
	/// Releases the material of a pending async load, destroys the model and label, and
	/// force-unloads the skin's bundle. It then marks the slot unloaded and shows the placeholder,
	/// so dummyObject must exist.
	/// </summary>
	public void UnlodadObject() {
		if (isAsyncLoadingInProgress) {
			if (itemSkin != null) {
				itemSkin.ReleaseMaterial();
				isAsyncLoadingInProgress = false;
			}
		}
		if (itemObject != null) {
			Destroy(itemObject);
			Destroy(paramLabel);
			paramLabel = null;
		}
		if (itemSkin != null) {
			BundleManager.ForceUnloadAssetBundle(itemSkin.GetBundleName());
		}
		isItemLoaded = false;
		dummyObject.SetActive(true);
	}

	/// <summary>
	/// Returns early while an async load is pending, so a second load cannot start alongside it.
	/// Otherwise it clears the model and label and loads again, repeating the purchase and
	/// model-type checks.
	/// </summary>
	public void ReloadObject() {
		if (isAsyncLoadingInProgress) {
			return;
		}
		if (itemObject != null) {
			Destroy(itemObject);
			Destroy(paramLabel);
			itemObject = null;
			paramLabel = null;
		}
		isItemLoaded = false;
		dummyObject.SetActive(true);
		LoadObject();
	}

	void Start () {
		mainTransform = transform;
	}
	
	void Update () {
		if (!isItemLoaded) {
			// The slot's x scale is the trigger: below 0.5 only the placeholder shows.
			if (mainTransform.localScale.x >= 0.5f) {
				LoadObject();
			}
		}
	}

	void OnEnable() {

	}

	/// <summary>
	/// After the object is enabled again, isItemLoaded is false, so the next Update loads the model
	/// again.
	/// </summary>
	void OnDisable() {
		if (isItemLoaded) {
			UnlodadObject();
		}
	}
}
