/*
 * Shows the shop entry screen: six buttons each open one shop section menu, and four badges show
 * counts of new armor, weapon, shield and skin content. Init takes the shared static instance from
 * registered_layers and attaches the button handlers. OnShow refreshes the badges and then resizes
 * the images. After hiding, the shop entry icon asset is released.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopEntryLayer : BaseLayer {

	public static ShopEntryLayer instance;
	public Button buttonArmors;
	public Button buttonSwords;
	public Button buttonShields;
	public Button buttonSkins;
    public Button buttonSkills;
	public Button buttonResources;
	public BadgeLabel armor_badge;
	public BadgeLabel swords_badge;
    public BadgeLabel shields_badge;
    public BadgeLabel skins_badge;

    public RawImageUV[] resizedImagesScript;

	protected override void Init() {
		// The `as` cast gives null if the registered object is not a ShopEntryLayer, and the
		// listener calls below would then throw.
		instance = registered_layers[typeof(ShopEntryLayer)] as ShopEntryLayer;
		instance.buttonArmors.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionArmorMenu>();
		});
		instance.buttonSwords.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionSwordsMenu>();
		});
		instance.buttonShields.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionShieldsMenu>();
		});
		instance.buttonSkins.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionSkinsMenu>();
		});
        instance.buttonSkills.onClick.AddListener(() => {
            BaseMenu.Show<ShopSectionSkillsMenu>();
        });
        instance.buttonResources.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionMoneyMenu>();
		});
	}

	protected override void OnResize() {
		// Resizing is skipped while the layer is hidden, so OnShow calls OnResize again to catch
		// up.
		if (IsDisplayed (instance)) {
			for(int i = 0; i < resizedImagesScript.Length; i++){
				resizedImagesScript[i].GetImageSize();
			}
		}
	}

	protected override void OnShow() {
		UpdateUIContent ();
		this.OnResize ();
	}

	protected override void OnFinishHiding() {
		// Releasing only after hiding has finished keeps the icons available for the whole hide
		// transition.
		BundleSprite.RemoveAsset ("ItemsIcons_ShopEntry");
	}

    /// <summary>
    /// This method is static so other code can refresh the badges when counts change. It does
    /// nothing unless the layer is displayed. The skills and resources buttons have no badge.
    /// </summary>
    public static void UpdateUIContent() {
		if (IsDisplayed (instance)) {
            instance.armor_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Armor));
            instance.swords_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Weapon));
            instance.shields_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Shield));
            instance.skins_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Skin));
        }
	}

	void OnDestroy () {
		instance = null;
	}

}
