/*
 * Builds a fight button from atlas sprites: a base, a hover overlay just in front whose alpha
 * pulses, and a looping sword animation in front of that. CreateFightButton assembles the
 * hierarchy and adds this component to the base. Update then fades the overlay alpha back and
 * forth between 0 and 1, unless isNeedBrakeAnimation is set.
 */
using UnityEngine;

public class FightButtonAnimation : MonoBehaviour {

	public GameObject fightButton;
	public GameObject fightButtonHover;
	public GameObject fightButtonPressed;
	/// <summary>
	/// When true, the pulse freezes at whatever alpha it last wrote.
	/// </summary>
	public bool isNeedBrakeAnimation;
	private float fightButtonHoverTimer;
	private float fightButtonHoverTimeMax = 0.25f;
	private float startAlpha;
	private float endAlpha = 1f;

	public static GameObject CreateFightButton(float sizeMultiplier = 1f, float speed = 1f, float randomPauseRange = 0f, float ciklePause = 2.0f) {
		GameObject fightButton = SpriteCreator.CreateSpriteFromAtlas("ReadyToBattleButton", "Atlases/Interface2", "button_fight_0.png", sizeMultiplier);
		FightButtonAnimation buttonScript = fightButton.AddComponent<FightButtonAnimation>();
		// speed multiplies the fade duration, so speed 2 gives 0.5 s per fade. A random starting
		// timer keeps several buttons from pulsing in step.
		buttonScript.fightButtonHoverTimeMax *= speed;
		buttonScript.fightButtonHoverTimer = Random.value * buttonScript.fightButtonHoverTimeMax;
		buttonScript.fightButton = fightButton;
		
		fightButton.layer = LayerMask.NameToLayer("Interface");

		GameObject fightButtonHover = SpriteCreator.CreateSpriteFromAtlas("FightButtonHover", "Atlases/Interface2", "button_fight_1.png", sizeMultiplier);
		fightButtonHover.transform.parent = buttonScript.fightButton.transform;
		// The z offsets of −0.1 here and −0.2 for the swords stack the layers in front of the base
		// sprite.
		fightButtonHover.transform.localPosition = new Vector3(0, 0, -0.1f);
		
		fightButtonHover.layer = LayerMask.NameToLayer("Interface");
		buttonScript.fightButtonHover = fightButtonHover;

		GameObject swordContainer = new GameObject("SwordsOnButton");
		swordContainer.transform.parent = buttonScript.fightButton.transform;
		swordContainer.transform.localPosition = new Vector3(0, 0, -0.2f);

		GameObject[] swords = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			swords[i] = SpriteCreator.CreateSpriteFromAtlas("Sword_" + i.ToString(), "Atlases/Interface2", "button_fight_anim_" + i.ToString() + ".png", sizeMultiplier);
			ZeroLevelMenu.SetParentAndPosition(swordContainer, swords[i], Vector3.zero, false);
		}

		SpriteAnimation animationScript = swordContainer.AddComponent<SpriteAnimation>();
		// Hands the five sword frames and the pause settings to SpriteAnimation on the container.
		animationScript.Initialize(0.1f, ciklePause, swords, randomPauseRange);
		SpriteCreator.MakeInterfaceLayer(swordContainer, "Interface");
		
		return fightButton;
	}

	void Update() {
		if (fightButtonHover != null && !isNeedBrakeAnimation) {
			if (fightButtonHoverTimer < fightButtonHoverTimeMax) {
				fightButtonHoverTimer += Time.deltaTime;
				// Clamps the overshoot so the fade ends exactly on endAlpha before the targets
				// swap.
				if (fightButtonHoverTimer > fightButtonHoverTimeMax) {
					fightButtonHoverTimer = fightButtonHoverTimeMax;
				}
				fightButtonHover.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, Mathf.Lerp(startAlpha, endAlpha, fightButtonHoverTimer / fightButtonHoverTimeMax));
			} else {
				// Swapping the targets reverses the next fade. Starting from 0 and 1, it runs 0→1,
				// then 1→0, and so on.
				float temporary = startAlpha;
				startAlpha = endAlpha;
				endAlpha = temporary;
				fightButtonHoverTimer = 0f;
			}
		}
	}
}
