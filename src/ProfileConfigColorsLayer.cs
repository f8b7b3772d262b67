/*
 * Shows the helmet, weapon and shield skins as 3D models inside the interface, each with its name
 * and a color picker, and writes chosen colors back into the player's skin preferences.
 * UpdateContent fills all three slots from PlayerData.preferences.skins when the layer is shown
 * and whenever the gender-change event fires. Each model is built only after its asset bundle
 * finishes loading. The color handlers update the preferences, push the color to both player model
 * layers, and reapply the material on the displayed model.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileConfigColorsLayer : BaseLayer
{
	public ColorSelectorComponent armorColorComponent;
	public ColorSelectorComponent weaponColorComponent;
	public ColorSelectorComponent shieldColorComponent;

	/// <summary>
	/// Each ParentObject is the UI anchor a model is attached to, and each ModelObject holds the
	/// displayed instance so the next load can destroy it.
	/// </summary>
	public GameObject armorParentObject;
	public GameObject armorModelObject;
	public GameObject weaponParentObject;
	public GameObject weaponModelObject;
	public GameObject shieldParentObject;
	public GameObject shieldModelObject;

	public Text armorName;
	public Text weaponName;
	public Text shieldName;

	protected override void OnShow()
	{
		UpdateContent();
		// The handler is added here and removed in OnFinishHiding, so it stays attached only while
		// the layer is showing.
		PlayerData.preferences.onChangeGenderAction += OnChangeGender;
	}

	public void UpdateContent()
	{
		// The armor slot displays the helmet skin rather than armorSkin, and OnArmorColorChanged
		// keeps both colors equal.
		EquipmentData itemSkin = PlayerData.preferences.skins.helmetSkin;
		
		// The name and picker below are set at once, while the model appears only when this
		// callback runs after the bundle has loaded.
		BundleManager.GetAssetBundleAsync(itemSkin.GetBundleName(), new OnFinishLoad(delegate
                                                                           {
			// The previous model is destroyed first, so repeated refreshes such as a gender change
			// leave one instance under the parent.
			if(armorModelObject)
				Object.DestroyImmediate(armorModelObject);
			
			AssetBundle itemAssetBundle = BundleManager.GetAssetBundle(itemSkin.GetBundleName());
			// Loads the prefab named Damage_state_0 under the skin's prefab path, then replaces
			// its shared material with the one GetMaterial returns for this skin.
			armorModelObject = (GameObject)Instantiate(itemAssetBundle.LoadAsset(itemSkin.GetPrefabPath() + "Damage_state_0.prefab"));
			armorModelObject.GetComponent<Renderer>().sharedMaterial = itemSkin.GetMaterial();
			
			// A RectTransform lets the mesh sit in the UI hierarchy, and SetParent with false
			// keeps its local values. The 385 scale makes a one-unit mesh span 385 UI units.
			RectTransform rt  = armorModelObject.AddComponent<RectTransform>();
			rt.SetParent(armorParentObject.transform, false);
			rt.localScale = new Vector3(385, 385, 385);
			
			armorModelObject.layer = LayerMask.NameToLayer("Interface");
		}));
		
		armorName.text = itemSkin.GetLocalizedName();

		armorColorComponent.SetColors(PlayerData.preferences.skins.helmetSkin.skinColors);
		armorColorComponent.SelectColor(PlayerData.preferences.skins.helmetSkin.skinColor);
		
		
		EquipmentData weaponItemSkin = PlayerData.preferences.skins.weaponSkin;
		
		BundleManager.GetAssetBundleAsync(weaponItemSkin.GetBundleName(), new OnFinishLoad(delegate
		                                                                           {
			if(weaponModelObject)
				Object.DestroyImmediate(weaponModelObject);
			
			AssetBundle itemAssetBundle = BundleManager.GetAssetBundle(weaponItemSkin.GetBundleName());
			weaponModelObject = (GameObject)Instantiate(itemAssetBundle.LoadAsset(weaponItemSkin.GetPrefabPath() + "Damage_state_0.prefab"));
			weaponModelObject.GetComponent<Renderer>().sharedMaterial = weaponItemSkin.GetMaterial();
			
			RectTransform rt  = weaponModelObject.AddComponent<RectTransform>();
			rt.SetParent(weaponParentObject.transform, false);
			rt.localScale = new Vector3(385, 385, 385);
			
			weaponModelObject.layer = LayerMask.NameToLayer("Interface");
		}));
		
		weaponName.text = weaponItemSkin.GetLocalizedName();

		weaponColorComponent.SetColors(PlayerData.preferences.skins.weaponSkin.skinColors);
		weaponColorComponent.SelectColor(PlayerData.preferences.skins.weaponSkin.skinColor);
		
		
		EquipmentData shieldItemSkin = PlayerData.preferences.skins.shieldSkin;
		
		BundleManager.GetAssetBundleAsync(shieldItemSkin.GetBundleName(), new OnFinishLoad(delegate
		                                                                          {
			if(shieldModelObject)
				Object.DestroyImmediate(shieldModelObject);
			
			AssetBundle itemAssetBundle = BundleManager.GetAssetBundle(shieldItemSkin.GetBundleName());
			shieldModelObject = (GameObject)Instantiate(itemAssetBundle.LoadAsset(shieldItemSkin.GetPrefabPath() + "Damage_state_0.prefab"));
			shieldModelObject.GetComponent<Renderer>().sharedMaterial = shieldItemSkin.GetMaterial();
			
			RectTransform rt  = shieldModelObject.AddComponent<RectTransform>();
			rt.SetParent(shieldParentObject.transform, false);
			rt.localScale = new Vector3(385, 385, 385);
			
			shieldModelObject.layer = LayerMask.NameToLayer("Interface");
		}));
		
		shieldName.text = shieldItemSkin.GetLocalizedName();

		shieldColorComponent.SetColors(PlayerData.preferences.skins.shieldSkin.skinColors);
		shieldColorComponent.SelectColor(PlayerData.preferences.skins.shieldSkin.skinColor);
	}
	
	protected override void OnFinishHiding() 
	{
		PlayerData.preferences.onChangeGenderAction -= OnChangeGender;
		// The response is ignored, and the choices made on this screen are sent once, when hiding
		// finishes, rather than on every pick.
		PlayerData.preferences.SendCharacterInfo(new ServerResponseDelegate(delegate(string response) { }));
	}
	
	public void OnChangeGender()
	{
		UpdateContent();
	}

	public void OnArmorColorChanged(int colorId)
	{
		// Helmet and armor share one color id, so one pick changes both, and the value passed to
		// the model layers is read back from armorSkin.
		PlayerData.preferences.skins.helmetSkin.skinColor = colorId;
		PlayerData.preferences.skins.armorSkin.skinColor  = colorId;
		
		PlayerModelLayer.SetArmorColor(PlayerData.preferences.skins.armorSkin.skinColor);
		PlayerModelInMainMenuLayer.SetArmorColor(PlayerData.preferences.skins.armorSkin.skinColor);
		
		if(armorModelObject)
		{
			// The bundle is requested again so that GetMaterial is read only after that bundle is
			// available.
			BundleManager.GetAssetBundleAsync(PlayerData.preferences.skins.helmetSkin.GetBundleName(), new OnFinishLoad(delegate
			{
				armorModelObject.GetComponent<Renderer>().sharedMaterial = PlayerData.preferences.skins.helmetSkin.GetMaterial();
			}));
		}
	}
		
	public void OnWeaponColorChanged(int colorId)
	{
		PlayerData.preferences.skins.weaponSkin.skinColor = colorId;
		
		PlayerModelLayer.SetWeaponColor(PlayerData.preferences.skins.weaponSkin.skinColor);
		PlayerModelInMainMenuLayer.SetWeaponColor(PlayerData.preferences.skins.weaponSkin.skinColor);

		if(weaponModelObject)
		{
			BundleManager.GetAssetBundleAsync(PlayerData.preferences.skins.weaponSkin.GetBundleName(), new OnFinishLoad(delegate
			{
				weaponModelObject.GetComponent<Renderer>().sharedMaterial = PlayerData.preferences.skins.weaponSkin.GetMaterial();
			}));
		}
	}
	
	public void OnShieldColorChanged(int colorId)
	{
		PlayerData.preferences.skins.shieldSkin.skinColor = colorId;
		
		PlayerModelLayer.SetShieldColor(PlayerData.preferences.skins.shieldSkin.skinColor);
		PlayerModelInMainMenuLayer.SetShieldColor(PlayerData.preferences.skins.shieldSkin.skinColor);
		
		if(shieldModelObject)
		{
			BundleManager.GetAssetBundleAsync(PlayerData.preferences.skins.shieldSkin.GetBundleName(), new OnFinishLoad(delegate
			{
				shieldModelObject.GetComponent<Renderer>().sharedMaterial = PlayerData.preferences.skins.shieldSkin.GetMaterial();
			}));
		}
	}

}
