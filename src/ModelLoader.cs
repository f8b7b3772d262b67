/*
 * Builds a fighter model from asset-bundle prefabs and keeps its armor, helmet, weapon and shield
 * looks in step with a SkinManager. The static factories spawn damage state 0 of the armor prefab
 * and then configure the ModelLoader already on that instance, so the prefab itself must carry
 * this component. Each weapon or shield skin is spawned as three inactive damage-state copies kept
 * in a cache. EquipWeapon and EquipShield switch which copy is shown, so SetWeaponSkin or
 * SetShieldSkin must run before them or before ApplySkins equips state 0. Colors are applied at
 * once when the bundle is loaded, otherwise from an asynchronous bundle callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelLoader : MonoBehaviour
{
    /// <summary>
    /// Spawns the armor prefab for one side of a fight. Index 0 stands at z = -0.75 with no
    /// rotation, and every other index stands at z = +0.75 turned 180 degrees about y, so the two
    /// models face each other across the origin. The helmet skin is only stored here; ApplySkins
    /// attaches the helmet later.
    /// </summary>
    public static ModelLoader InstantiateModel(EquipmentData armorSkin, EquipmentData helmetSkin, int newPlayerIndex)
    {
        GameObject newObject = null;

        AssetBundle armorBundle = BundleManager.GetAssetBundle(armorSkin.GetBundleName());
        newObject = Instantiate(armorBundle.LoadAsset(armorSkin.GetPrefabPath() + "Damage_state_0.prefab")) as GameObject;
        newObject.name = "Player_" + newPlayerIndex;
   
        if (newPlayerIndex == 0)
        {
            newObject.transform.localPosition = new Vector3(0, 0, -0.75f);
            newObject.transform.localEulerAngles = Vector3.zero;
        }
		else
		{
			newObject.transform.localPosition = new Vector3(0, 0, 0.75f);
			newObject.transform.localEulerAngles = new Vector3(0, 180, 0);
		}

        ModelLoader newModelLoaderComponent = newObject.GetComponent<ModelLoader>();
        newModelLoaderComponent.modelObject = newObject;
        newModelLoaderComponent.playerIndex = newPlayerIndex;
        
        newModelLoaderComponent.modelSkins.armorSkin = armorSkin;
        // Captured before any helmet, weapon or shield is parented, so this array holds only the
        // armor prefab's own renderers, and ApplySkins recolors exactly these.
        newModelLoaderComponent.armorRederers = newObject.GetComponentsInChildren<Renderer>();
        newModelLoaderComponent.modelSkins.helmetSkin = helmetSkin;

        // Must follow the playerIndex assignment, because each added script receives its own copy
        // of the value.
        newModelLoaderComponent.InitBaseScripts();        
        
        return newModelLoaderComponent;
    }

    /// <summary>
    /// Instantiates the helmet from the helmet skin's bundle and mounts it on headBone. ApplySkins
    /// calls this only when isNeedAttachHelmet is set and no helmet exists yet.
    /// </summary>
    public void AttachHelmet()
    {
        AssetBundle helmetBundle = BundleManager.GetAssetBundle(modelSkins.helmetSkin.GetBundleName());
        helmetObject = Instantiate(helmetBundle.LoadAsset(modelSkins.helmetSkin.GetPrefabPath() + "Damage_state_0.prefab")) as GameObject;        
        
        // Right after Instantiate the helmet is a root object, so its localPosition is the
        // prefab's stored offset. Reapplying that value after parenting makes it an offset from
        // the head bone instead of keeping the world position.
        Vector3 oldPosition = helmetObject.transform.localPosition;
        helmetObject.transform.parent = headBone.transform;
        helmetObject.transform.localPosition = oldPosition;
        helmetObject.transform.localEulerAngles = Vector3.zero;
        
        // Wooden helmets on player 0 get a fixed 55-degree yaw; every other helmet keeps the zero
        // rotation set above.
        if (modelSkins.helmetSkin.modelType == ModelType.Wooden && playerIndex == 0)
        {
            helmetObject.transform.localEulerAngles = new Vector3(0, 55, 0);
        }
        
        helmetRenderers = helmetObject.GetComponentsInChildren<Renderer>();
    }

    /// <summary>
    /// Adds the fight-time behaviours to modelObject and hands them the inspector references and
    /// playerIndex. AddComponent adds a fresh component on each call, so a second call would leave
    /// two of each.
    /// </summary>
    public void InitBaseScripts()
    {
        modelObject.AddComponent<AnimatorScript>();
        TrailScript trailScript = modelObject.AddComponent<TrailScript>();
        trailScript.weaponModel = weaponModel;
        trailScript.trailComponent = trailComponent;
        trailScript.playerIndex = playerIndex;
        
        ShieldSplash shieldSplash = modelObject.AddComponent<ShieldSplash>();
        shieldSplash.shieldModel = shieldParent;
        shieldSplash.shieldBone = shieldBone;
        shieldSplash.playerIndex = playerIndex;
        
        modelObject.AddComponent<BloodEffect>().playerIndex = playerIndex;
        modelObject.AddComponent<PlayWinSound>().playerIndex = playerIndex;
        modelObject.AddComponent<PlayDeathSound>().playerIndex = playerIndex;
    }

    /// <summary>
    /// Main-menu variant of the spawn: the blob shadow is removed, playerIndex is fixed at 0, and
    /// only the animator and menu-character scripts are added in place of InitBaseScripts.
    /// </summary>
    public static ModelLoader InstantiateModelInMainMenu(EquipmentData armorSkin, EquipmentData helmetSkin)
    {
        AssetBundle armorBundle = BundleManager.GetAssetBundle(armorSkin.GetBundleName());
        
        GameObject newObject = Instantiate(armorBundle.LoadAsset(armorSkin.GetPrefabPath() + "Damage_state_0.prefab")) as GameObject;        
        // DestroyImmediate removes the shadow within this call rather than at the end of the
        // frame.
        DestroyImmediate(newObject.GetComponentInChildren<PlayerBlobShadow>());
        newObject.name = "PlayerModelInMainMenu";
        
        ModelLoader newModelLoaderComponent = newObject.GetComponent<ModelLoader>();
        newModelLoaderComponent.modelObject = newObject;
        newModelLoaderComponent.playerIndex = 0;
        
        newModelLoaderComponent.modelSkins.armorSkin = armorSkin;
        newModelLoaderComponent.armorRederers = newObject.GetComponentsInChildren<Renderer>();
        // These four values come from the saved preferences, not from the parameters; skin takes
        // the helmet skin's skinNumber while armor takes the armor skin's.
        newModelLoaderComponent.mainType = PlayerData.preferences.skins.armorSkin.modelType;
        newModelLoaderComponent.skin = PlayerData.preferences.skins.helmetSkin.skinNumber;
        newModelLoaderComponent.color = PlayerData.preferences.skins.armorSkin.skinColor;
        newModelLoaderComponent.armor = PlayerData.preferences.skins.armorSkin.skinNumber;
        newModelLoaderComponent.modelSkins.helmetSkin = helmetSkin;
        
        newModelLoaderComponent.modelObject.AddComponent<AnimatorScript>();
        newModelLoaderComponent.modelObject.AddComponent<CharacterInMainMenu>();
        
        return newModelLoaderComponent;
    }
    
    /// <summary>
    /// Only stores the color on the skin data; no renderer changes until ApplySkins reassigns
    /// materials. The helmet follows the armor color only when isNeedAttachHelmet is set.
    /// </summary>
    public void SetArmorColor(int newColor)
    {
        modelSkins.armorSkin.skinColor = newColor;
        if (isNeedAttachHelmet)
        {
            modelSkins.helmetSkin.skinColor = newColor;   
        }
    }
    
    /// <summary>
    /// Pushes the current skin materials onto the renderers and equips the weapon and shield if
    /// none is out yet. The armor block, including the helmet, is skipped while armorSkin or
    /// armorRederers is null.
    /// </summary>
    public void ApplySkins()
    {
        if (modelSkins.armorSkin != null && armorRederers != null)
        {
            for (int i = 0; i < armorRederers.Length; i++)
            {
                armorRederers[i].sharedMaterial = modelSkins.armorSkin.GetMaterial();
            }
            
            if (isNeedAttachHelmet)
            {
                if (helmetObject == null)
                {
                    AttachHelmet();
                }
                
                if (helmetRenderers != null)
                {
                    for (int i = 0; i < helmetRenderers.Length; i++)
                    {
                        helmetRenderers[i].sharedMaterial = modelSkins.helmetSkin.GetMaterial();
                    }
                }
            }
        }
        
        // Attach weapon.
        if (weaponObject != null)
        {
            for (int i = 0; i < weaponRenderers.Length; i++)
            {
                weaponRenderers[i].sharedMaterial = modelSkins.weaponSkin.GetMaterial();
            }
        }
        else if (modelSkins.weaponSkin != null && isWeaponBundleLoading == false)
        {
            // State 0 indexes the cache filled by SetWeaponSkin. The isWeaponBundleLoading check
            // keeps this call from equipping while a load is still marked as pending.
            EquipWeapon(0);
        }

        // Attach shield.
        if (shieldObject != null)
        {
            for (int i = 0; i < shieldRenderers.Length; i++)
            {
                shieldRenderers[i].sharedMaterial = modelSkins.shieldSkin.GetMaterial();
            }
        }
        else if (modelSkins.shieldSkin != null)
        {
            EquipShield(0);
        }
    }
    
    /// <summary>
    /// Spawns all three damage-state variants at once, so that later damage changes only switch
    /// which one is active. The old instances are destroyed before the list is cleared.
    /// </summary>
    public void SetWeaponSkin(EquipmentData weaponSkin)
    {
        modelSkins.weaponSkin = weaponSkin;
        
        foreach (GameObject oldPrefab in weaponPrefabsCache)
        {
            Destroy(oldPrefab);
        }
        // Cleared so that OnFinishWeaponLoading does not treat a copy scheduled for destruction as
        // the current weapon.
        weaponObject = null;
        weaponPrefabsCache.Clear();
        
        AssetBundle weaponBundle = BundleManager.GetAssetBundle(modelSkins.weaponSkin.GetBundleName());
        
        weaponPrefabsCache.Add((GameObject)Instantiate(weaponBundle.LoadAsset(modelSkins.weaponSkin.GetPrefabPath() + "Damage_state_0.prefab") as GameObject));
        weaponPrefabsCache.Add((GameObject)Instantiate(weaponBundle.LoadAsset(modelSkins.weaponSkin.GetPrefabPath() + "Damage_state_1.prefab") as GameObject));
        weaponPrefabsCache.Add((GameObject)Instantiate(weaponBundle.LoadAsset(modelSkins.weaponSkin.GetPrefabPath() + "Damage_state_2.prefab") as GameObject));
        
        // Colors the fresh copies before they are parented and hidden. If the bundle is not yet
        // marked loaded, the material arrives later from the async callback.
        SetWeaponColor(modelSkins.weaponSkin.skinColor);
        
        // Each copy keeps the prefab's own offset under weaponModel and starts inactive;
        // EquipWeapon activates one of them by damage-state index.
        foreach(GameObject prefab in weaponPrefabsCache)
        {
            Vector3 oldPosition = prefab.transform.localPosition;
            prefab.transform.parent = weaponModel.transform;
            prefab.transform.localPosition = oldPosition;
            prefab.SetActive(false);
        }
    }
    
    /// <summary>
    /// Stores the color and recolors every cached weapon copy, at once when the bundle is loaded,
    /// otherwise after GetAssetBundleAsync completes. It does nothing when no weapon skin is set.
    /// </summary>
    public void SetWeaponColor(int newColor)
    {
        if (modelSkins.weaponSkin != null)
        {
            modelSkins.weaponSkin.skinColor = newColor;
            
            string bundleName = modelSkins.weaponSkin.GetBundleName();
            
            if (BundleManager.IsBundleAlreadyLoaded(bundleName))
            {
                ApplyWeaponColorsAfterLoadingBundle();
            }
            else
            {
                BundleManager.GetAssetBundleAsync(bundleName, delegate
                                                  {
                                                      ApplyWeaponColorsAfterLoadingBundle();
                                                  }
                                                  );
            }
        }
    }
    
    /// <summary>
    /// Fetches the material once and shares it, through sharedMaterial, across the renderers of all
    /// cached copies.
    /// </summary>
    private void ApplyWeaponColorsAfterLoadingBundle()
    {
        Material newMaterial = modelSkins.weaponSkin.GetMaterial();
        
        for (int i = 0; i < weaponPrefabsCache.Count; i++)
        {
            Renderer[] rendereres = weaponPrefabsCache[i].GetComponentsInChildren<Renderer>();
            
            for (int j = 0; j < rendereres.Length; j++)
            {
                // Renderers whose objects carry either of these two clone names keep their own
                // material.
                if (rendereres[j].name != "ForInterface(Clone)" && rendereres[j].name != "ForBattleScene(Clone)")
                {
                    rendereres[j].sharedMaterial = newMaterial;
                }
            }
        }
    }
    
    /// <summary>
    /// Mirrors SetWeaponSkin for the shield. The copies are parented under weaponModel here, and
    /// EquipShield later moves the active one under shieldParent.
    /// </summary>
    public void SetShieldSkin(EquipmentData shieldSkin)
    {
        modelSkins.shieldSkin = shieldSkin;
        
        foreach (GameObject oldPrefab in shieldPrefabsCache)
        {
            Destroy(oldPrefab);
        }
        shieldObject = null;
        shieldPrefabsCache.Clear();
        
        AssetBundle shieldBundle = BundleManager.GetAssetBundle(modelSkins.shieldSkin.GetBundleName());
        
        shieldPrefabsCache.Add((GameObject)Instantiate(shieldBundle.LoadAsset(modelSkins.shieldSkin.GetPrefabPath() + "Damage_state_0.prefab") as GameObject));
        shieldPrefabsCache.Add((GameObject)Instantiate(shieldBundle.LoadAsset(modelSkins.shieldSkin.GetPrefabPath() + "Damage_state_1.prefab") as GameObject));
        shieldPrefabsCache.Add((GameObject)Instantiate(shieldBundle.LoadAsset(modelSkins.shieldSkin.GetPrefabPath() + "Damage_state_2.prefab") as GameObject));
        
        SetShieldColor(modelSkins.shieldSkin.skinColor);
        
        foreach(GameObject prefab in shieldPrefabsCache)
        {
            Vector3 oldPosition = prefab.transform.localPosition;
            prefab.transform.parent = weaponModel.transform;
            prefab.transform.localPosition = oldPosition;
            prefab.SetActive(false);
        }
    }
    
    public void SetShieldColor(int newColor)
    {
        if (modelSkins.shieldSkin != null)
        {
            modelSkins.shieldSkin.skinColor = newColor;
            
            string bundleName = modelSkins.shieldSkin.GetBundleName();
            
            if (BundleManager.IsBundleAlreadyLoaded(bundleName))
            {
                ApplyShieldColorsAfterLoadingBundle();
            }
            else
            {
                BundleManager.GetAssetBundleAsync(bundleName, delegate
                                                  {
                                                      ApplyShieldColorsAfterLoadingBundle();
                                                  }
                                                  );
            }
        }
    }
    
    private void ApplyShieldColorsAfterLoadingBundle()
    {
        Material newMaterial = modelSkins.shieldSkin.GetMaterial();
        
        for (int i = 0; i < shieldPrefabsCache.Count; i++)
        {
            Renderer[] rendereres = shieldPrefabsCache[i].GetComponentsInChildren<Renderer>();
            
            for (int j = 0; j < rendereres.Length; j++)
            {
                if (rendereres[j].name != "ForInterface(Clone)" && rendereres[j].name != "ForBattleScene(Clone)")
                {
                    rendereres[j].sharedMaterial = newMaterial;
                }
            }
        }
    }
    
    /// <summary>
    /// Shows the weapon copy for weaponDamageState, which must be 0, 1 or 2 to index the cache, and
    /// moves its renderers to layerName. A pending bundle event is unregistered first.
    /// OnFinishWeaponLoading then runs synchronously, so the returned object is already the active
    /// copy. Returns null when no weapon skin is set.
    /// </summary>
    public GameObject EquipWeapon(int weaponDamageState, string layerName = "Default")
    {
        if (modelSkins.weaponSkin != null)
        {
            if (isWeaponBundleLoading == true)
            {
                BundleManager.ReleaseEvent(loadingWeaponBundleName, OnFinishWeaponLoading);
                isWeaponBundleLoading = false;
            }
            
            // OnFinishWeaponLoading takes no parameters, so the state and layer are passed to it
            // through these fields.
            lastWeaponDamageState = weaponDamageState;
            lastLayerName = layerName;
            OnFinishWeaponLoading();
            return weaponObject;
        }
        return null;
    }
    
    public void OnFinishWeaponLoading()
    {
        isWeaponBundleLoading = false;
        
        if (weaponObject != null)
        {
            weaponObject.SetActive(false);
        }
        
        weaponObject = weaponPrefabsCache[lastWeaponDamageState];
        weaponObject.SetActive(true);
        Vector3 oldPosition = weaponObject.transform.localPosition;
        weaponObject.transform.parent = weaponModel.transform;
        weaponObject.transform.localPosition = oldPosition;
        // Every equipped copy gets the same 90-degree x rotation and unit scale, whatever the
        // prefab held.
        weaponObject.transform.localEulerAngles = new Vector3(90, 0, 0);
        weaponObject.transform.localScale = Vector3.one;
        weaponRenderers = weaponObject.GetComponentsInChildren<Renderer>();
        
        for (int i = 0; i < weaponRenderers.Length; i++)
        {
            weaponRenderers[i].gameObject.layer = LayerMask.NameToLayer(lastLayerName);
        }
        
        ParticleLoader particleLoader = weaponObject.GetComponent<ParticleLoader>();
        
        // Only the layer names Default and Interface trigger particle loading, and any other layer
        // loads none. The weapon passes true here, while the shield passes false.
        if (particleLoader != null && lastLayerName == "Default")
        {
            particleLoader.LoadBattleSceneParticle(true);
        }
        else if (particleLoader != null && lastLayerName == "Interface")
        {
            particleLoader.LoadInterfaceParticles(true);
        }
    }

    /// <summary>
    /// Works like EquipWeapon without the pending-load handling. It shows the cached copy for
    /// shieldDamageState (0 to 2) under shieldParent with a 270-degree x rotation and leaves its
    /// scale unchanged. Returns null when no shield skin is set.
    /// </summary>
    public GameObject EquipShield(int shieldDamageState, string layerName = "Default")
    {
        if (modelSkins.shieldSkin != null)
        {
            if (shieldObject != null)
            {
                shieldObject.SetActive(false);
            }
            
            shieldObject = shieldPrefabsCache[shieldDamageState];
            shieldObject.SetActive(true);
            Vector3 oldPosition = shieldObject.transform.localPosition;
            shieldObject.transform.parent = shieldParent.transform;
            shieldObject.transform.localPosition = oldPosition;
            shieldObject.transform.localEulerAngles = new Vector3(270, 0, 0);
            
            shieldRenderers = shieldObject.GetComponentsInChildren<Renderer>();
            
            for (int i = 0; i < shieldRenderers.Length; i++)
            {
                shieldRenderers[i].gameObject.layer = LayerMask.NameToLayer(layerName);
            }
            
            ParticleLoader particleLoader = shieldObject.GetComponent<ParticleLoader>();
            
            if (particleLoader != null && layerName == "Default")
            {
                particleLoader.LoadBattleSceneParticle(false);
            }
            else if (particleLoader != null && layerName == "Interface")
            {
                particleLoader.LoadInterfaceParticles(false);
            }
            
            return shieldObject;
        }
        return null;
    }

    /// <summary>
    /// Runs on every instantiated model; the controller is loaded from Resources each time, and
    /// models without an Animator are left as they are.
    /// </summary>
    private void Awake()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.runtimeAnimatorController = Resources.Load("Character_new/Char") as RuntimeAnimatorController;
        }
    }
    
    private void Update()
    {
    }
	
	/// <summary>
	/// The null checks let a model with no trail, or whose trail object is already destroyed, be
	/// torn down without error.
	/// </summary>
	private void OnDestroy()
	{
		if (trailComponent != null && trailComponent._trailObject != null)
		{
			Destroy(trailComponent._trailObject);
		}
	}
    
    /* Weapon skins. */
    
    public GameObject weaponModel;

    /* Shield skins. */

    public GameObject shieldParent;
    public GameObject shieldBone;

    /* Armor skins. */

    public GameObject headBone;

    /* Child objects and components. */
    
    [HideInInspector]
    public GameObject modelObject;

    /// <summary>
    /// The active weapon copy; null until EquipWeapon first succeeds and again after SetWeaponSkin.
    /// </summary>
    public GameObject Weapon
    {
        get
        {
            return weaponObject;
        }
    }

    public GameObject Shield
    {
        get
        {
            return shieldObject;
        }
    }
    
    public MeleeWeaponTrail trailComponent;
    
    /* Loading variables. */
    
    public bool isNeedAttachHelmet;
        
    /// <summary>
    /// Set only by InstantiateModelInMainMenu, from the saved preferences.
    /// </summary>
    public ModelType mainType;
    public int skin;
    public int color;
    public int armor;

    /* Private local variables. */

    private GameObject weaponObject; 
    private GameObject shieldObject;  
    private GameObject helmetObject;
    private Renderer[] armorRederers;
    private Renderer[] helmetRenderers;
    private Renderer[] weaponRenderers;
    private Renderer[] shieldRenderers;

    private int playerIndex;

    /// <summary>
    /// Index equals damage state: entries 0, 1 and 2 after SetWeaponSkin, empty before.
    /// </summary>
    private List<GameObject> weaponPrefabsCache = new List<GameObject>();
    private List<GameObject> shieldPrefabsCache = new List<GameObject>();
    private SkinManager modelSkins = new SkinManager();

    /// <summary>
    /// Read by ApplySkins and EquipWeapon; when true, EquipWeapon unregisters OnFinishWeaponLoading
    /// from the event for loadingWeaponBundleName before equipping.
    /// </summary>
    public bool isWeaponBundleLoading = false;
    
    public int lastWeaponDamageState;
    public string lastLayerName;
    public string loadingWeaponBundleName;
}
