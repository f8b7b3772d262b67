/*
 * Init wires each section button once to open its shop section menu through BaseMenu.Show. The
 * four badges show counts of new items by item type from GamePreferences. They are refreshed on
 * every show and whenever UpdateUIContent is called. The skills and resources buttons have no
 * badge.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The equipment screen beside the player's model: one button per shop section, with badges for
/// new items.
/// </summary>
public class EquipLayer : BaseLayer {

	public static EquipLayer instance;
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

	protected override void Init() {
		instance = this;
		buttonArmors.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionArmorMenu>();
		});
		buttonSwords.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionSwordsMenu>();
		});
		buttonShields.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionShieldsMenu>();
		});
		buttonSkins.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionSkinsMenu>();
		});
		buttonSkills.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionSkillsMenu>();
		});
		buttonResources.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionMoneyMenu>();
		});
	}

	protected override void OnShow() {
		UpdateUIContent ();
	}

	public static void UpdateUIContent() {
		// Returns without change while the layer is not displayed; OnShow fills the badges when it
		// next appears.
		if (IsDisplayed (instance)) {
			// The swords badge counts ItemType.Weapon.
			instance.armor_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Armor));
			instance.swords_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Weapon));
			instance.shields_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Shield));
			instance.skins_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Skin));
		}
	}
}
