/*
 * Drives the main-menu hero's animation. Start registers Animator state paths with AnimatorScript
 * under short keys. Update counts down while the main idle state plays, then sets an Animator flag
 * and a random index to request an idle variant. The repair callbacks force a set variant, restart
 * the countdown and attach a short-lived effect prefab to the repaired item. The static fields set
 * in Awake are shared by all of these, so the static methods need an instance to have woken first.
 */
using UnityEngine;

public class CharacterInMainMenu : MonoBehaviour {
	public static CharacterInMainMenu instance;

	public static Animator characterAnimator;
	public static AnimatorScript characterScript;

	public SkinSwitcher skinScript;

	private int mainIdleStateHash;

	private float timeToChangeIdleAnimation = 4;

	void Awake () {
		instance = this;
		characterAnimator = GetComponentInChildren<Animator>();
		characterScript = GetComponentInChildren<AnimatorScript>();
		skinScript = GetComponentInChildren<SkinSwitcher>();
	}

	void Start () {
		// The key MainIdleState is what Start uses further down to fetch the state hash.
		characterScript.AddAnimationInfo("Base Layer.male_char_idle_2", "MainIdleState");

		characterScript.AddAnimationInfo("IdleStates.male_char_idle_1", "IdleState1");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_3", "IdleState2");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_02", "IdleState3");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_03", "IdleState4");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_03", "IdleState5");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_04", "IdleState6");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_05", "IdleState7");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_06", "IdleState8");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_07", "IdleState9");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_08", "IdleState10");

		characterScript.AddAnimationInfo("IdleStates.male_char_idle_09_s", "IdleState11");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_10_s", "IdleState12");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_11_s", "IdleState13");
		characterScript.AddAnimationInfo("IdleStates.male_char_idle_12_s", "IdleState14");

		// MainIdleState is tied to IsCanGoToIdle, and all fourteen variants are tied to
		// IsNeedChangeIdle.
		characterScript.AddTrackedFlagToAnimation("IsCanGoToIdle", new string[] { "MainIdleState" });
		characterScript.AddTrackedFlagToAnimation("IsNeedChangeIdle", new string[] {
			"IdleState1", "IdleState2", "IdleState3", "IdleState4", "IdleState5", "IdleState6", "IdleState7", "IdleState8", "IdleState9", "IdleState10",
			"IdleState11", "IdleState12", "IdleState13", "IdleState14"
		});
		characterAnimator.SetBool("IsCanGoToIdle", true);
		// Looked up once after registration, so Update can test the state by hash every frame.
		mainIdleStateHash = characterScript.addedAnimations["MainIdleState"].animationHash;
	}

	void Update () {
		// The countdown only advances while the main idle plays, so time spent in a variant
		// doesn't count.
		if (characterScript.IsAnimationPlaying(mainIdleStateHash)) {
			if (timeToChangeIdleAnimation <= 0) {
				characterAnimator.SetBool("IsNeedChangeIdle", true);
				// Integer Random.Range excludes its upper bound, so this picks an index from 1 to
				// 13.
				characterAnimator.SetInteger("IdleIndex", Random.Range(1, 14));
				// The next wait is between 2 and 12 seconds.
				timeToChangeIdleAnimation = 2 + Random.value * 10;
			} else {
				timeToChangeIdleAnimation -= Time.deltaTime;
			}
		}
	}

	public static void OnShieldRepair(GameObject shieldObject) {
		characterAnimator.SetBool("IsNeedChangeIdle", true);
		// A shield repair always requests idle variant 6.
		characterAnimator.SetInteger("IdleIndex", 6);
		instance.timeToChangeIdleAnimation = 2 + Random.value * 10;

		// The effect is parented with a zero local pose, every child is moved to the Interface
		// layer, and it destroys itself after 4 seconds.
		GameObject repairInterface = Instantiate(Resources.Load("Effects/Prefabs/ShieldRepairInterface")) as GameObject;
		repairInterface.transform.parent = shieldObject.transform;
		repairInterface.transform.localPosition = Vector3.zero;
		repairInterface.transform.localEulerAngles = Vector3.zero;
		Transform[] childs = repairInterface.GetComponentsInChildren<Transform>();
		for (int i = 0; i < childs.Length; i++) {
			childs[i].gameObject.layer = LayerMask.NameToLayer("Interface");
		}

		Destroy(repairInterface, 4f);
	}

	public static void OnSwordRepair(GameObject swordObject) {
		characterAnimator.SetBool("IsNeedChangeIdle", true);
		// A sword repair always requests idle variant 1.
		characterAnimator.SetInteger("IdleIndex", 1);
		instance.timeToChangeIdleAnimation = 2 + Random.value * 10;

		GameObject repairInterface = Instantiate(Resources.Load("Effects/Prefabs/SwordRepairInterface")) as GameObject;
		repairInterface.transform.parent = swordObject.transform;
		repairInterface.transform.localPosition = Vector3.zero;
		repairInterface.transform.localEulerAngles = Vector3.zero;
		Transform[] childs = repairInterface.GetComponentsInChildren<Transform>();
		for (int i = 0; i < childs.Length; i++) {
			childs[i].gameObject.layer = LayerMask.NameToLayer("Interface");
		}

		Destroy(repairInterface, 4f);
	}
	/// <summary>
	/// Gives the menu hero's sword (weapon part 1) the material of its model at the given upgrade
	/// level.
	/// </summary>
	public static void UpdatetSwordUpgradeMaterials(int isMale, int skinId, int weaponLevel) {
		SetWeaponPartMaterial(1, "Inventory/Sword/", isMale, skinId, weaponLevel);
	}

	/// <summary>
	/// Same for the shield, weapon part 0.
	/// </summary>
	public static void UpdatetShieldUpgradeMaterials(int isMale, int skinId, int shieldLevel) {
		SetWeaponPartMaterial(0, "Inventory/Shield/", isMale, skinId, shieldLevel);
	}

	static void SetWeaponPartMaterial(int partIndex, string inventoryFolder, int isMale, int skinId, int upgradeLevel) {
		// Does nothing if any link is missing or partIndex is past the renderer array.
		if (instance == null || instance.skinScript == null || instance.skinScript.weaponPartsRenderer == null || partIndex >= instance.skinScript.weaponPartsRenderer.Length) {
			return;
		}
		// The path is the folder, then the skin's prefab path, then "/Damage_state_" and the
		// level. Level 2, for example, ends in "/Damage_state_2".
		GameObject stateModel = Resources.Load(inventoryFolder + CharacterAnimation.GetPrefabPath(skinId, isMale) + "/Damage_state_" + upgradeLevel) as GameObject;
		// The material only changes when the prefab loads and has a Renderer on its root.
		// Otherwise the old material stays.
		if (stateModel != null && stateModel.GetComponent<Renderer>() != null) {
			instance.skinScript.weaponPartsRenderer[partIndex].sharedMaterial = stateModel.GetComponent<Renderer>().sharedMaterial;
		}
	}
}
