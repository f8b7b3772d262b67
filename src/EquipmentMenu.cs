/*
 * Builds, shows and tears down the equipment screen, keeping its state in static fields shared by
 * these static methods and by EquipmentModeSlider. OpenMenu loads the icon and skill atlases,
 * builds the menu through CreateMenu when needed, and attaches it beside the zero-level menu.
 * CreateMenu registers the show, hide, back and reopen callbacks with MenuProcessor. Item sliders
 * are created lazily by SetActiveSlider, and only the selected one stays active. OnMenuHidding
 * destroys the sliders and the menu and unloads the atlases, so the next OpenMenu rebuilds
 * everything.
 */
using UnityEngine;

public class EquipmentMenu : MonoBehaviour {
	public static GameObject menuObject;
	public static SkillSlots slotComponent;
	public static EquipmentModeSlider modeSliderComponent;
	public enum ShopItemType {Armor = 0, Weapon = 1, Shield = 2, Skin = 3};
	public static int currentSelectedSliderIndex;
	public static GameObject ornamentObject;

	public static string interfaceName = "EquipmentMenu";
	public static bool isMenuShowed = false;
	private static OnResize.OnChangeScreenSize se;
	private static ServerResponseDelegate sf;
	/// <summary>
	/// Holds one slot per EquipmentSlider.SliderTypes value, indexed 0 to 4, and slot 4 is the one
	/// EquipmentModeSlider selects for skills mode. Slots stay null until CreateSliders fills them.
	/// </summary>
	public static EquipmentSlider[] allSliders = new EquipmentSlider[5];
	public static int[] lastSliderItem = new int[5];

	/// <summary>
	/// Returns null when the index is out of range, and also before SetActiveSlider creates the
	/// sliders or after OnMenuHidding clears them, so callers check it.
	/// </summary>
	public static EquipmentSlider sliderComponent {
		get {
			if (currentSelectedSliderIndex >= 0 && currentSelectedSliderIndex < allSliders.Length)
				return allSliders[currentSelectedSliderIndex];
			return null;
		}
	}

	public static void OpenMenu () {
		SpriteCreator.LoadAtlasInfo("Atlases/ItemIcons", true);
		SpriteCreator.LoadAtlasInfo("Atlases/Skills", true);
		if (menuObject == null)
			CreateMenu();
		MenuProcessor.AttachInterface(0, "ZeroLevelMenu");
		MenuProcessor.AttachInterface(1, interfaceName);
	}

	public static void CreateMenu () {
		// Reuses an interface already registered under this name, and builds the child objects and
		// registration below only when none exists.
		menuObject = MenuProcessor.GetInterface (interfaceName);
		if (menuObject == null) {
			menuObject = new GameObject (interfaceName);
			menuObject.AddComponent<EquipmentMenu>();
			slotComponent = SkillSlots.CreateComponent();
			ZeroLevelMenu.SetParentAndPosition(menuObject, slotComponent.gameObject, 
				new Vector3(SpriteCreator.getRealXCoordinate(0.6666f) + SkillSlots.buttinOffset / 2f, -4f, -0.2f));

			modeSliderComponent = EquipmentModeSlider.CreateSlider();
			ZeroLevelMenu.SetParentAndPosition(menuObject, modeSliderComponent.gameObject, delegate(Transform sliderTransform) {
				sliderTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.6666f), -3.88f, -0.2f);
			});
			ornamentObject = new GameObject("OrnamentObject");
			ZeroLevelMenu.SetParentAndPosition(menuObject, ornamentObject, new Vector3(SpriteCreator.getRealXCoordinate(0.6666f), -2.45f, -0.2f));
			GameObject allframes = SpriteCreator.CreateSpriteFromAtlas("OrnamentLeftPart", "Atlases/Interface3", 
				"ornamental_stone.png", new Vector2(1f, 0.5f));
			ZeroLevelMenu.SetParentAndPosition(ornamentObject, allframes, Vector3.zero);
			allframes = SpriteCreator.CreateSpriteFromAtlas("OrnamentRightPart", "Atlases/Interface3", 
				"ornamental_stone.png", new Vector2(0, 0.5f), 1f, false, true);
			ZeroLevelMenu.SetParentAndPosition(ornamentObject, allframes, Vector3.zero);

			// Registers the callbacks MenuProcessor calls when the menu is shown, hidden, backed
			// out of or reopened, then leaves the object inactive.
			MenuProcessor.RegisterInterface (menuObject, OnMenuShowing, OnMenuHidding, OnBackPressed, OpenMenu);
			menuObject.SetActive(false);
		}
	}

	#region Main Functions
		public static void OnMenuShowing () {
			MainInterface.lastOpenedInterface = EquipmentMenu.interfaceName;
			isMenuShowed = true;
			ZeroLevelMenu.SetButtonStates(true, true, true, true, true, true);
			ZeroLevelMenu.SetBigStoneVisibleState(true, false, true, true, false);

			CheckDetailComponent();
			if (sliderComponent != null) {
				sliderComponent.CurrentSelectedItem.OnItemSelected();
				sliderComponent.UpdateItems();
			}
			modeSliderComponent.SetSkillButtonState();
		}

		public static void CheckDetailComponent() {
		}

		public static void SetActiveSlider(int activeSliderIndex) {
			// Indexes outside 0 to 4 are ignored. If the requested slot is empty, all missing
			// sliders are created at once. Every slider then closes its info mode and is hidden,
			// and only the selected one is shown and told it is active.
			if (activeSliderIndex >= 0 && activeSliderIndex < allSliders.Length) {
				if (allSliders[activeSliderIndex] == null)
					CreateSliders();
				currentSelectedSliderIndex = activeSliderIndex;
				CheckDetailComponent();
				for (int i = 0; i < allSliders.Length; i++)
					if (allSliders[i] != null) {
						allSliders[i].CloseInfoMode();
						allSliders[i].gameObject.SetActive(false);
					}
				sliderComponent.gameObject.SetActive(true);
				sliderComponent.OnSliderActive();
			}
		}

		public static void CreateSliders() {
			for (int i = 0; i < allSliders.Length; i++)
				if (allSliders[i] == null) {
					// The slot index doubles as the slider type, so slot i holds a slider of type
					// i. All sliders share one position because only one is active at a time.
					allSliders[i] = EquipmentSlider.CreateSlider((EquipmentSlider.SliderTypes)i);
					ZeroLevelMenu.SetParentAndPosition(menuObject, allSliders[i].gameObject, 
						new Vector3(SpriteCreator.getRealXCoordinate(0.6666f) - 0.4f * SpriteCreator.GetLimitedAspect()/1.3333f, 0.5f, -0.1f));
					SpriteCreator.MakeInterfaceLayer(allSliders[i].gameObject, "Interface");
				}
		}

		public static void OnMenuHidding () {
			isMenuShowed = false;
			// Destroying the sliders immediately and nulling their slots lets SetActiveSlider
			// rebuild them on the next show.
			for (int i = 0; i < allSliders.Length; i++)
				if (allSliders[i] != null) {
					GameObject.DestroyImmediate(allSliders[i].gameObject);
					allSliders[i] = null;
				}
			if (modeSliderComponent.isSkillsMode)
				MainMenu.fb_counter_check = FacebookPromoMenu.CounterType.Cards;
			PlayerData.preferences.SendCharacterInfo(delegate(string jsonString) {});

			GameObject.Destroy(menuObject);
			MenuProcessor.UnregisterInterface(interfaceName);
			SpriteCreator.UnloadAtlasInfo("Atlases/ItemIcons");
			SpriteCreator.UnloadAtlasInfo("Atlases/Skills");
			Resources.UnloadUnusedAssets();
		}

		public static void OnBackPressed() {
			MainMenu.OpenMenu ();
		}
	#endregion

	#region Support Functions
		/// <summary>
		/// Armor, Weapon, Shield and any other value cycle through three colours by id, so id 7
		/// gives 1, while Skin always gives 0. A negative id gives a negative remainder, so -4
		/// gives -1.
		/// </summary>
		public static int GetItemColor (ShopItemType item, int itemId) {
			switch (item) {
				case ShopItemType.Armor:
				return itemId % 3;

				case ShopItemType.Weapon:
				return itemId % 3;

				case ShopItemType.Shield:
				return itemId % 3;

				case ShopItemType.Skin:
				return 0;

				default:
				return itemId % 3;
			}
		}

		/// <summary>
		/// Shows the two largest units starting from the first non-zero one. For example, 90061 is
		/// 1 day, 1 hour, 1 minute and 1 second, and prints only the days and hours, while 125
		/// prints 2 minutes 5 seconds. Zero returns the less-than-a-second text. A negative input
		/// falls through to the seconds branch, so -70 prints -10 seconds.
		/// </summary>
		public static string ConvertSecondsToText (int fullSeconds) {
			int days = fullSeconds / 86400;
			int countSeconds = fullSeconds - days * 86400;

			int hours = countSeconds / 3600;
			countSeconds -= hours * 3600;

			int minutes = countSeconds / 60;
			countSeconds -= minutes * 60;
			if (days > 0)
				return days.ToString() + Localizations.GetString(LocalizationEnum.Days) + " " + hours.ToString() + Localizations.GetString(LocalizationEnum.Hours);
			else 
			if (hours > 0)
				return hours.ToString() + Localizations.GetString(LocalizationEnum.Hours) + " " + minutes.ToString() + Localizations.GetString(LocalizationEnum.Minutes);
			else 
			if (minutes > 0)
				return minutes.ToString() + Localizations.GetString(LocalizationEnum.Minutes) + " " + countSeconds.ToString() + Localizations.GetString(LocalizationEnum.Seconds);
			else
			if (countSeconds == 0)
				return Localizations.GetString(LocalizationEnum.SecondsLess);
			else
				return countSeconds.ToString() + Localizations.GetString(LocalizationEnum.Seconds);
		}
	#endregion

	void Start () {
	}

	void Update () {
	
	}
}
