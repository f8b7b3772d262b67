/*
 * Builds one named menu object whose attach and detach callbacks show or hide a single static 3D
 * player model, and builds or reuses that model. InstantiatePlayerModelReal rebuilds the model
 * only when the skins or levels differ from those it was last built from, or when forced;
 * otherwise it just reactivates the existing model. AsyncBundleDownloader works through the
 * bundlesForLoad queue, passing itself as the completion callback for each bundle request. Once
 * the queue is empty, and only if the menu is attached, it builds the model from the loading*
 * fields, so callers fill those fields and the queue before starting it. All state is static and
 * shared by every caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerModelMenu : MonoBehaviour
{
    /// <summary>
    /// The one model shared by all calls; a rebuild destroys the previous model and stores the new
    /// one here.
    /// </summary>
    public static ModelLoader playerModel;
    public static GameObject CreatePlayerModelLevelMenu(string menuName)
    {
        // If an interface is already registered under this name it is returned as is, so the
        // callbacks are registered only once per menu name.
        PlayerModelMenu.menuObject = MenuProcessor.GetInterface(menuName);
        if (PlayerModelMenu.menuObject == null)
        {
            PlayerModelMenu.menuObject = new GameObject(menuName);
            // Hides any existing model while the new menu is inactive; the attach callback shows
            // it again.
            if ((PlayerModelMenu.playerModel != null) && (PlayerModelMenu.playerModel.modelObject != null))
            {
                PlayerModelMenu.playerModel.modelObject.SetActive(false);
            }
            MenuProcessor.CallBackDelegate onAttached = delegate () {
                PlayerModelMenu.isMenuAttached = true;
                if ((PlayerModelMenu.playerModel != null) && (PlayerModelMenu.playerModel.modelObject != null))
                {
                    PlayerModelMenu.playerModel.modelObject.SetActive(true);
                    PlayerModelMenu.isShowed = true;
                }
            };
            MenuProcessor.CallBackDelegate onDetached = delegate () {
                PlayerModelMenu.isMenuAttached = false;
                if ((PlayerModelMenu.playerModel != null) && (PlayerModelMenu.playerModel.modelObject != null))
                {
                    PlayerModelMenu.playerModel.modelObject.SetActive(false);
                    PlayerModelMenu.isShowed = false;
                }
            };
            // Both trailing callbacks are passed as null; only attach and detach are handled here.
            MenuProcessor.RegisterInterface(PlayerModelMenu.menuObject, onAttached, onDetached, null, null);
            PlayerModelMenu.menuObject.SetActive(false);
        }
        return PlayerModelMenu.menuObject;
    }

    public static GameObject menuObject;
    /// <summary>
    /// These loading* fields hold the arguments for the deferred build that AsyncBundleDownloader
    /// runs once every queued bundle is loaded.
    /// </summary>
    public static int loadingWeapon = 0;
    public static int loadingShield = 0;
    public static bool loadingShadow = false;
    public static bool loadingForceRecreate = false;
    public static bool isShowed = false;
    public static bool isMenuAttached = false;
    public static SkinManager loadingSkin = null;
    /// <summary>
    /// These lastUsed* fields record what the current model was built from, and
    /// InstantiatePlayerModelReal compares against them to skip a rebuild.
    /// </summary>
    public static SkinManager lastUsedSkin = null;
    public static int lastUsedWeapon = 0;
    public static int lastUsedShield = 0;
    public static void InstantiatePlayerModel(SkinManager modelSkins, int weaponLevel, int shieldLevel, bool withShadow = true, bool forceRecreate = false)
    {
        InstantiatePlayerModelReal(modelSkins, weaponLevel, shieldLevel, withShadow, forceRecreate);
    }

    public static List<string> bundlesForLoad = new List<string>();
    /// <summary>
    /// Each call removes at most one already-loaded bundle from the head. For example, with queue
    /// [A loaded, B], A is dropped and B is requested; when that request finishes and B reports
    /// loaded, the queue empties and the model is built.
    /// </summary>
    public static void AsyncBundleDownloader()
    {
        if (bundlesForLoad.Count > 0 && BundleManager.IsBundleAlreadyLoaded(bundlesForLoad[0]))
        {
            bundlesForLoad.RemoveAt(0);
        }
    
        if (bundlesForLoad.Count > 0)
            BundleManager.GetAssetBundleAsync(bundlesForLoad[0], new OnFinishLoad(AsyncBundleDownloader));
        else if (PlayerModelMenu.isMenuAttached)
            InstantiatePlayerModelReal(loadingSkin, loadingWeapon, loadingShield, loadingShadow, loadingForceRecreate);
    }

    public static void InstantiatePlayerModelReal(SkinManager modelSkins, int weaponLevel, int shieldLevel, bool withShadow = true, bool forceRecreate = false)
    {
        // Reuse needs every skin part (armor, helmet, weapon and shield number and part), the
        // helmet's isSkin and catalogIndex, and both levels to match the last build; forceRecreate
        // skips the check. Before the first build lastUsedSkin is null, so the model is always
        // built.
        if ((lastUsedSkin != null) && (!forceRecreate && ((((modelSkins.armorSkin.skinNumber == lastUsedSkin.armorSkin.skinNumber) && (modelSkins.armorSkin.modelPart == lastUsedSkin.armorSkin.modelPart)) && ((modelSkins.helmetSkin.skinNumber == lastUsedSkin.helmetSkin.skinNumber) && (modelSkins.helmetSkin.modelPart == lastUsedSkin.helmetSkin.modelPart))) && ((((modelSkins.weaponSkin.skinNumber == lastUsedSkin.weaponSkin.skinNumber) && (modelSkins.weaponSkin.modelPart == lastUsedSkin.weaponSkin.modelPart)) && ((modelSkins.shieldSkin.skinNumber == lastUsedSkin.shieldSkin.skinNumber) && (modelSkins.shieldSkin.modelPart == lastUsedSkin.shieldSkin.modelPart))) && (((modelSkins.helmetSkin.isSkin == lastUsedSkin.helmetSkin.isSkin) && (modelSkins.helmetSkin.catalogIndex == lastUsedSkin.helmetSkin.catalogIndex)) && ((weaponLevel == lastUsedWeapon) && (shieldLevel == lastUsedShield)))))))
        {
            // Reactivates a model hidden earlier, for example by the detach callback.
            if ((PlayerModelMenu.playerModel != null) && (PlayerModelMenu.playerModel.modelObject.activeSelf == false))
            {
                PlayerModelMenu.playerModel.modelObject.SetActive(true);
            }
        }
        else
        {
            if (PlayerModelMenu.playerModel != null)
            {
                // Releases the bundle freezes taken when the previous model was built, before that
                // model is destroyed.
                lastUsedSkin.weaponSkin.UnFreezeBundle();
                lastUsedSkin.shieldSkin.UnFreezeBundle();
                UnityEngine.Object.Destroy(PlayerModelMenu.playerModel.modelObject);
            }
            lastUsedSkin = new SkinManager(modelSkins);
            lastUsedWeapon = weaponLevel;
            lastUsedShield = shieldLevel;
            PlayerModelMenu.playerModel = ModelLoader.InstantiateModelInMainMenu(modelSkins.armorSkin, modelSkins.helmetSkin);
            // The delegate positions the model from screen-relative coordinates 0.15 and 0.2 at z
            // 2; OnResize is given this delegate so the placement follows the screen size.
            OnResize.AddTrackedObject(PlayerModelMenu.playerModel.modelObject.transform, delegate (Transform objectTransform) {
                objectTransform.position = new Vector3(SpriteCreator.getRealXCoordinate(0.15f), SpriteCreator.getRealYCoordinate(0.2f), 2f);
            });
            PlayerModelMenu.playerModel.modelObject.transform.localEulerAngles = new Vector3(0f, 150f, 0f);
            // Keeps the model alive across scene loads; it is removed only by the Destroy call on
            // rebuild.
            UnityEngine.Object.DontDestroyOnLoad(PlayerModelMenu.playerModel.modelObject);
            PlayerModelMenu.playerModel.SetWeaponSkin(modelSkins.weaponSkin);
            PlayerModelMenu.playerModel.SetShieldSkin(modelSkins.shieldSkin);
            // Levels map to equipment tiers by integer division: levels 0 to 2 give tier 0, and
            // level 7 gives tier 2.
            PlayerModelMenu.playerModel.EquipWeapon(weaponLevel / 3, "Interface");
            PlayerModelMenu.playerModel.EquipShield(shieldLevel / 3, "Interface");
            PlayerModelMenu.playerModel.ApplySkins();
            // Freezes the bundles in use by this model until the next rebuild unfreezes them.
            modelSkins.weaponSkin.FreezeBundle();
            modelSkins.shieldSkin.FreezeBundle();
            PlayerModelMenu.playerModel.trailComponent.Use = false;
            PlayerModelMenu.playerModel.trailComponent.Emit = false;
            // GetComponentsInChildren includes the root, so the whole hierarchy ends up on the
            // Interface layer, the same layer passed to EquipWeapon and EquipShield.
            foreach (Transform childTransform in PlayerModelMenu.playerModel.modelObject.GetComponentsInChildren<Transform>())
            {
                childTransform.gameObject.layer = LayerMask.NameToLayer("Interface");
            }
            GameObject shadow = null;
            if (withShadow)
            {
                shadow = SpriteCreator.createTexturedSprite("Shadow", new Vector2(1.5f, 0.909f), Resources.Load("Character_new/Materials/Shadow") as Material, false, new Vector2(0.5f, 0.5f), false, false);
                // Parented to the model so the shadow follows its position, rotation and scale.
                shadow.transform.parent = PlayerModelMenu.playerModel.modelObject.transform;
                shadow.transform.localPosition = new Vector3(-0.05f, 0f, -0.27f);
                shadow.transform.localEulerAngles = new Vector3(73.48f, 210f, 0f);
                shadow.layer = LayerMask.NameToLayer("Interface");
            }
            // shadow is null here when withShadow is false.
            AvatarRotationController.AddDummyRotationController(PlayerModelMenu.playerModel.transform, shadow);
            PlayerModelMenu.playerModel.transform.localScale = new Vector3(4.5f, 4.5f, 4.5f);
        }
    }

    private void Update()
    {
    }
}
