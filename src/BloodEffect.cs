/*
 * Runs a fighter's side of a landed hit, driven by Update polling the fighter's Animator. Once the
 * animator float BloodEffectTime reaches 0.05, a single pass applies the turn's rage, weapon
 * durability and health changes and fires skill, notification and camera hooks. The same pass
 * plays the impact clip, queues a delayed pain or death cry and creates a camera-parented root for
 * blood sprites. Later frames spawn five waves of sprites, wait, then destroy the root and re-arm
 * the trigger. GetSoundName and AddShowDigitAnimation are static, so other code can build shout
 * clip paths and floating labels without an instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodEffect : MonoBehaviour
{
    /// <summary>
    /// Selects the shout folder in GetSoundName; ToString of each value becomes the second segment
    /// of the clip path.
    /// </summary>
    public enum ShoutSoundType
    {
        attack,
        death,
        injury,
        protection,
        win
    }

    /// <summary>
    /// Index of this fighter, 0 or 1; the opponent is always taken as the other of the two.
    /// </summary>
    public int playerIndex;
    /// <summary>
    /// Cached in Start; while it is null, Update never starts hit processing.
    /// </summary>
    Animator modelAnimator;
    /// <summary>
    /// Root of the current spray; it is created per hit and destroyed with its child sprites when
    /// the effect ends.
    /// </summary>
    GameObject bloodObject;
    List<GameObject> bloodParticles = new List<GameObject>();
    /// <summary>
    /// Sprites per wave, indexed by bloodSpawnsCount, so its length must be at least maxBloodCount.
    /// With these values one hit spawns 2+4+5+4+2 = 17 sprites.
    /// </summary>
    int[] countBloodInSpawn = new int[] { 2, 4, 5, 4, 2 };

    /// <summary>
    /// Seconds between waves. Waves also land at least one frame apart, because the timer is only
    /// decremented on frames that do not spawn.
    /// </summary>
    float spawnDelay = 0.02f;
    /// <summary>
    /// Seconds to wait after the last wave before the root is destroyed.
    /// </summary>
    float hideTime = 0.7f;

    int maxBloodCount = 5;
    /// <summary>
    /// True from the hit until the root is destroyed. It guards the hit logic, so that logic runs
    /// at most once while an effect plays.
    /// </summary>
    bool isNeedStartBloodEffect;
    /// <summary>
    /// False while waves are still spawning, true during the final hide wait.
    /// </summary>
    bool isNeedEndEffect;

    /// <summary>
    /// Sign applied to sprite x offsets: -1 for fighter 0, +1 for fighter 1, so each side sprays
    /// the opposite way.
    /// </summary>
    float xOffsetDirection = 1f;
    float bloodSpawnTimer;
    float hideBloodTimer;
    int bloodSpawnsCount;

    /// <summary>
    /// Clip path chosen at hit time and played by Update after the delay.
    /// </summary>
    string soundName = string.Empty;
    bool isNeedPlayInjurySound;
    /// <summary>
    /// Seconds accumulated since the cry was queued.
    /// </summary>
    float delayTimer;

    void Start()
    {
        // Requires CharacterAnimation.charactersAnimator to be filled for playerIndex before this
        // component starts.
        modelAnimator = CharacterAnimation.charactersAnimator[playerIndex];
    }

    /// <summary>
    /// Builds "shouts/&lt;type&gt;/&lt;skin&gt;/voice &lt;kind&gt;_&lt;n&gt;", with n drawn
    /// uniformly from 1..variablesCount. Example: attack with Lord maps to Man, which has 7
    /// variants, giving "shouts/attack/Man/voice attack_" plus 1 to 7. A skin missing from a branch
    /// keeps variablesCount 1, so it always gets variant 1.
    /// </summary>
    public static string GetSoundName(ShoutSoundType shoutType, ModelType skinId)
    {
        string soundName = "shouts";
        int variablesCount = 1;
        // Skins with no clips of their own borrow another skin's folder before the per-type counts
        // are looked up.
        if (skinId == ModelType.Lich)
            skinId = ModelType.Skeleton;
        else if (skinId == ModelType.Lizard)
            skinId = ModelType.Woman;
        else if (skinId == ModelType.Stone)
            skinId = ModelType.Woman;
        else if (skinId == ModelType.Lord)
            skinId = ModelType.Man;

        if (shoutType == ShoutSoundType.attack)
        {
            soundName += "/" + shoutType.ToString();
            soundName += "/" + skinId.ToString();
            if (skinId == ModelType.Man)
                variablesCount = 7;
            else if (skinId == ModelType.Woman)
                variablesCount = 3;
            else if (skinId == ModelType.Wooden)
                variablesCount = 4;
            else if (skinId == ModelType.Skeleton)
                variablesCount = 2;
            else if (skinId == ModelType.Orc)
                variablesCount = 2;
            else if (skinId == ModelType.Bull)
                variablesCount = 1;
            else if (skinId == ModelType.Egipt)
                variablesCount = 2;
            else if (skinId == ModelType.Eagle)
                variablesCount = 2;
            else if (skinId == ModelType.IceMan)
                variablesCount = 2;
            else if (skinId == ModelType.FireMan)
                variablesCount = 3;

			// Unity's integer Random.Range excludes its maximum, hence the +1 so the last variant
			// can be picked.
			soundName += "/voice attack_" + UnityEngine.Random.Range(1, variablesCount + 1).ToString();
        }
        else if (shoutType == ShoutSoundType.injury)
        {
            soundName += "/" + shoutType.ToString();
            soundName += "/" + skinId.ToString();
            if (skinId == ModelType.Man)
                variablesCount = 3;
            else if (skinId == ModelType.Woman)
                variablesCount = 5;
            else if (skinId == ModelType.Wooden)
            {
                // Wooden has no hurt folder: its injury path is rebuilt from the attack clips (1
                // to 4) and returned early, skipping the hurt suffix below.
                variablesCount = 4;
                soundName = "shouts/" + ShoutSoundType.attack.ToString();
                soundName += "/" + ModelType.Wooden.ToString();
                soundName += "/voice attack_" + UnityEngine.Random.Range(1, variablesCount + 1).ToString();
                return soundName;
            }
            else if (skinId == ModelType.Skeleton)
                variablesCount = 3;
            else if (skinId == ModelType.Orc)
                variablesCount = 3;
            else if (skinId == ModelType.Bull)
                variablesCount = 1;
            else if (skinId == ModelType.Egipt)
                variablesCount = 2;
            else if (skinId == ModelType.Eagle)
                variablesCount = 2;
            else if (skinId == ModelType.IceMan)
                variablesCount = 3;
            else if (skinId == ModelType.FireMan)
                variablesCount = 3;

			soundName += "/voice hurt_" + UnityEngine.Random.Range(1, variablesCount + 1).ToString();
        }
        else if (shoutType == ShoutSoundType.death)
        {
            soundName += "/" + shoutType.ToString();
            soundName += "/" + skinId.ToString();
            if (skinId == ModelType.Man)
                variablesCount = 4;
            else if (skinId == ModelType.Woman)
                variablesCount = 2;
            else if (skinId == ModelType.Wooden)
                variablesCount = 2;
            else if (skinId == ModelType.Skeleton)
                variablesCount = 2;
            else if (skinId == ModelType.Orc)
                variablesCount = 3;
            else if (skinId == ModelType.Bull)
                variablesCount = 2;
            else if (skinId == ModelType.Egipt)
                variablesCount = 2;
            else if (skinId == ModelType.Eagle)
                variablesCount = 2;
            else if (skinId == ModelType.IceMan)
                variablesCount = 2;
            else if (skinId == ModelType.FireMan)
                variablesCount = 2;

            soundName += "/voice death_" + UnityEngine.Random.Range(1, variablesCount + 1).ToString();
        }
        else if (shoutType == ShoutSoundType.protection)
        {
            soundName += "/" + shoutType.ToString();
            soundName += "/" + skinId.ToString();
            if (skinId == ModelType.Man)
                variablesCount = 3;
            else if (skinId == ModelType.Woman)
                variablesCount = 3;
            else if (skinId == ModelType.Wooden)
            {
                // Same early return as for injury: Wooden protection reuses the attack clips.
                variablesCount = 4;
                soundName = "shouts/" + ShoutSoundType.attack.ToString();
                soundName += "/" + ModelType.Wooden.ToString();
                soundName += "/voice attack_" + UnityEngine.Random.Range(1, variablesCount + 1).ToString();
                return soundName;
            }
            else if (skinId == ModelType.Skeleton)
                variablesCount = 2;
            else if (skinId == ModelType.Orc)
                variablesCount = 2;
            else if (skinId == ModelType.Bull)
                variablesCount = 1;
            else if (skinId == ModelType.Egipt)
                variablesCount = 2;
            else if (skinId == ModelType.Eagle)
                variablesCount = 2;
            else if (skinId == ModelType.IceMan)
                variablesCount = 2;
            else if (skinId == ModelType.FireMan)
                variablesCount = 2;

            soundName += "/voice protect_" + UnityEngine.Random.Range(1, variablesCount + 1).ToString();
        }
        else if (shoutType == ShoutSoundType.win)
        {
            soundName += "/" + shoutType.ToString();
            soundName += "/" + skinId.ToString();
            if (skinId == ModelType.Man)
                variablesCount = 3;
            else if (skinId == ModelType.Woman)
                variablesCount = 3;
            else if (skinId == ModelType.Wooden)
                variablesCount = 2;
            else if (skinId == ModelType.Skeleton)
                variablesCount = 5;
            else if (skinId == ModelType.Orc)
                variablesCount = 4;
            else if (skinId == ModelType.Bull)
                variablesCount = 2;
            else if (skinId == ModelType.Egipt)
                variablesCount = 2;
            else if (skinId == ModelType.Eagle)
                variablesCount = 2;
            else if (skinId == ModelType.IceMan)
                variablesCount = 2;
            else if (skinId == ModelType.FireMan)
                variablesCount = 2;

            soundName += "/voice win_" + UnityEngine.Random.Range(1, variablesCount + 1).ToString();
        }

        return soundName;
    }

    void Update()
    {
        // Plays the queued cry once more than 0.25 s has passed since the hit; the timer is reset
        // so the next hit waits the full delay.
        if (isNeedPlayInjurySound)
        {
            if (delayTimer > 0.25f)
            {
                isNeedPlayInjurySound = false;
                delayTimer = 0f;
                PlaySound.playSound(soundName, 1f, false, 1f);
            }
            else delayTimer += Time.deltaTime;
        }

        // The hit moment comes from the animation. The float must reach 0.05 while no effect is
        // running.
        if (!isNeedStartBloodEffect && modelAnimator != null && modelAnimator.GetFloat("BloodEffectTime") >= 0.05f)
        {
            int rageValue;
            rageValue = 0;
            // A missing or non-numeric turn parameter parses to 0, so that fighter's rage is
            // changed by 0.
            int.TryParse(Battle.currentBattle.GetTurnParameter(this.playerIndex, this.playerIndex, "rage_change"), out rageValue);
            Battle.currentBattle.playersInBattle[playerIndex].ChangeRage(rageValue);

            int opponentRageValue;
            opponentRageValue = 0;
            // Same lookup keyed by this fighter, but for the opponent's rage change, which is
            // applied to the other fighter.
            int.TryParse(Battle.currentBattle.GetTurnParameter(this.playerIndex, this.playerIndex == 0 ? 1 : 0, "rage_change"), out opponentRageValue);
            Battle.currentBattle.playersInBattle[playerIndex == 0 ? 1 : 0].ChangeRage(opponentRageValue);

            // Fighter 1 being struck is handled as the first player's hit landing; fighter 0 being
            // struck is the second player's.
            if (this.playerIndex == 1)
            {
                Battle.currentBattle.ProcessSkills(BaseSkill.ContitionTime.OnProcessFirstPlayerHit);
                InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.PlayerAnimHit);
            }
            else
            {
                Battle.currentBattle.ProcessSkills(BaseSkill.ContitionTime.OnProcessSecondPlayerHit);
                InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.OpponentAnimHit);
            }

            // Card hooks run for both sides: this fighter takes damage, the opponent dealt the
            // hit.
            Battle.currentBattle.ApplyShowingCards(this.playerIndex, BaseSkill.ShowingTime.OnDamaging);
            Battle.currentBattle.ApplyShowingCards(this.playerIndex == 0 ? 1 : 0, BaseSkill.ShowingTime.OnHit);
            CameraAnimator.PlayDamage();

            // Отыгрываем звук попадания
            int leftWeapon = Battle.currentBattle.playersInBattle[this.playerIndex].skinIndex;
            // The impact clip depends on the skinIndex of both fighters: this fighter's and the
            // opponent's.
            int rightArmor = Battle.currentBattle.playersInBattle[this.playerIndex == 0 ? 1 : 0].skinIndex;

            // Both below 10 plays a random "sword dospeh" clip 1 to 3 with suffix _02. If only the
            // opponent is 10 or more, the first Wooden clip plays; every other case plays the
            // second.
            if (leftWeapon < 10 && rightArmor < 10)
            {
                string nameSound = "Equipment/sword dospeh";
                int k = Random.Range(1, 4);
                PlaySound.playSound(nameSound + k.ToString() + "_02", 1f, false, 0.7f);
            }
            else if (leftWeapon < 10 && rightArmor >= 10)
                PlaySound.playSound("Equipment/Wooden/Udar v schit", 1f, false, 0.7f);
            else
                PlaySound.playSound("Equipment/Wooden/Udar v derevo_02", 1f, false, 0.7f);

            // Queued rather than played now, so the cry follows the impact clip by about a quarter
            // second.
            isNeedPlayInjurySound = true;
            // When the opponent is flagged as winner, this blow is fatal and the death cry
            // replaces the injury cry.
            if (!CharacterAnimation.isPlayerWin[playerIndex == 0 ? 1 : 0])
                soundName = GetSoundName(ShoutSoundType.injury, Battle.currentBattle.playersInBattle[playerIndex].skins.armorSkin.modelType);
            else
                soundName = GetSoundName(ShoutSoundType.death, Battle.currentBattle.playersInBattle[playerIndex].skins.armorSkin.modelType);

            // Пересчитываем ресурс меча, если эфект разрушения оружия
            int weaponDurabilityChange;
            weaponDurabilityChange = 0;
            int.TryParse(Battle.currentBattle.GetTurnParameter(this.playerIndex, this.playerIndex == 0 ? 1 : 0, "weapon_durability"), out weaponDurabilityChange);

            // Only positive values are added, to the opponent's sword level, and that fighter's
            // sword materials are then refreshed; zero or negative values leave the sword
            // untouched.
            if (weaponDurabilityChange > 0)
            {
                Battle.currentBattle.playersInBattle[this.playerIndex == 0 ? 1 : 0].currentSwordDurabilityLevel += weaponDurabilityChange;
                CharacterAnimation.UpdatetSwordUpgradeMaterials(this.playerIndex == 0 ? 1 : 0);
            }

            // Arms the spray below; isNeedEndEffect is reset so a new effect starts in the
            // spawning phase.
            isNeedStartBloodEffect = true;
            isNeedEndEffect = false;
            bloodObject = new GameObject("BloodRootObject");

            float bloodXOffset = 0f;
            float bloodYOffset = 0f;
            float bloodZOffset = 3.63f;
            if (playerIndex == 0)
                xOffsetDirection = -1f;
            else
                xOffsetDirection = 1f;

            // The struck zone sets the spray height above the fighter's local position: 0 is 1.06,
            // 1 is 0.75, 2 is 0.25, and any other value stays at 0.
            int hitZonePath = modelAnimator.GetInteger("DefendZone");
            switch (hitZonePath)
            {
                case 0:
                    bloodYOffset = 1.06f;
                    break;
                case 1:
                    bloodYOffset = 0.75f;
                    break;
                case 2:
                    bloodYOffset = 0.25f;
                    break;
                default:
                    break;
            }

            Vector3 newPosition = CharacterAnimation.charactersScripts[playerIndex].gameObject.transform.localPosition;
            // Fixed 0.25 shift along the stage's local x.
            newPosition.x += 0.25f;
            newPosition.y += bloodYOffset;
            newPosition.z += bloodXOffset * xOffsetDirection;
            
            // The root is first posed in CharacterAnimation's local space so the fighter's local
            // position can be reused as-is.
            bloodObject.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
            bloodObject.transform.localPosition = newPosition;
            bloodObject.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
            // Reparenting keeps the world pose, so the root stays at the hit point but now moves
            // with the camera.
            bloodObject.transform.SetParent(Camera.main.transform);
            // Keeps only the z roll, so the flat sprites face the camera.
            bloodObject.transform.localEulerAngles = new Vector3(0f, 0f, bloodObject.transform.localEulerAngles.z);

            // Пересчитываем здоровье
            int healthValue = 0;
            // The parsed value is added as-is, so its sign decides damage or healing; the label
            // below shows the same signed text.
            int.TryParse(Battle.currentBattle.GetTurnParameter(this.playerIndex, this.playerIndex, "health"), out healthValue);
            Battle.currentBattle.playersInBattle[playerIndex].health += healthValue;
            Battle.currentBattle.playersInBattle[playerIndex].ProcessRound();
            BattleLayer.UpdateHealthBar(playerIndex, -1f);

            // The hit point is projected through the main camera to screen space, then back into
            // the orthographic camera's world, so the label overlays the 3D hit.
            AddShowDigitAnimation(healthValue.ToString(), 0.16f, SpriteCreator.orthoCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(bloodObject.transform.position)), Color.red);

            // Для родаря не показываем иконку коллекций статистик
            if (MainInterface.isNeedApplyNewMechanic && GuideManager.IsMainGuideEnded())
            {
                // Both branches show the rage fighter 0 gained. When fighter 1 is struck, that
                // gain is opponentRageValue; nothing is shown for zero or negative gains.
                if (playerIndex == 0 && rageValue > 0)
                {
                    Vector3 iconPositoin = bloodObject.transform.position;
                    // Puts the rage label 0.2 below the damage label so the two don't overlap.
                    iconPositoin.y -= 0.2f;
                    AddShowDigitAnimation("+" + rageValue.ToString(), 0.24f, SpriteCreator.orthoCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(iconPositoin)), new Color(255f / 255f, 13f / 255f, 255f / 255f));
                }
                else if (playerIndex == 1 && opponentRageValue > 0)
                {
                    Vector3 iconPositoin = bloodObject.transform.position;
                    iconPositoin.y -= 0.2f;
                    AddShowDigitAnimation("+" + opponentRageValue.ToString(), 0.24f, SpriteCreator.orthoCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(iconPositoin)), new Color(255f / 255f, 13f / 255f, 255f / 255f));
                }
            }

            // Resets the wave counters; the timer at 0 makes the first wave spawn in this same
            // frame.
            bloodSpawnTimer = 0f;
            bloodSpawnsCount = 0;
        }

        if (isNeedStartBloodEffect)
        {
            if (!isNeedEndEffect)
            {
                if (bloodSpawnsCount < maxBloodCount)
                {
                    if (bloodSpawnTimer <= 0f)
                    {
                        // Wave bloodSpawnsCount spawns countBloodInSpawn[bloodSpawnsCount]
                        // sprites.
                        for (int i = 0; i < countBloodInSpawn[bloodSpawnsCount]; i++)
                        {
                            string imageName = "blood_0";
                            // The integer range 1..9 yields blood_01 through blood_09.
                            imageName += Random.Range(1, 10).ToString();
                            imageName += ".png";
                            // A value of -1, 0 or 1, so a sprite can sit below, level with or
                            // above the centre.
                            int yDirection = Random.Range(-1, 2);

                            // The spread grows with each wave. Wave 0 draws x from 0 to 0.05; wave
                            // 2 draws from 0.2 to 0.35, with y at half that.
                            float xMinOffset = 0f + bloodSpawnsCount * 0.1f;
                            float xMaxOffset = 0.05f + bloodSpawnsCount * 0.15f;
                            float xOffset = Random.Range(xMinOffset, xMaxOffset);
                            float yOffset = Random.Range(xMinOffset, xMaxOffset) * 0.5f;

                            // Wooden armour uses the green atlas. Sprite size shrinks with
                            // distance: x 0.3 gives 0.25 - 0.12 = 0.13.
                            GameObject bloodParticle = SpriteCreator.CreateSpriteFromAtlas(
                                "Spawn" + bloodSpawnsCount.ToString() + "_particle" + i.ToString()
                                , "Atlases/BloodParticle" + (Battle.currentBattle.playersInBattle[playerIndex].skins.armorSkin.modelType != ModelType.Wooden ? string.Empty : "Green")
                                , imageName, 0.25f - xOffset * 0.4f);
                            bloodParticle.transform.parent = bloodObject.transform;
                            bloodParticle.transform.localPosition = Vector3.zero;
                            // Each sprite in a wave is pushed 0.01 further in local z so
                            // overlapping sprites keep a fixed order.
                            bloodParticle.transform.localPosition += new Vector3(xOffset * xOffsetDirection, yOffset * yDirection, 0.01f * i);
                            bloodParticle.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));
                            // Each sprite gets its own HideByTimer, separate from the root's
                            // lifetime.
                            HideByTimer hideScript = bloodParticle.AddComponent<HideByTimer>();
                            hideScript.InitializeTimer(0.5f, 0.3f);
                            // Tracked only for this effect; the list is cleared when the root
                            // goes.
                            bloodParticles.Add(bloodParticle);
                        }

                        bloodSpawnsCount++;
                        bloodSpawnTimer = spawnDelay;
                    }
                    else bloodSpawnTimer -= Time.deltaTime;
                }
                else
                {
                    // All waves are done, so the hide wait starts.
                    isNeedEndEffect = true;
                    hideBloodTimer = hideTime;
                }
            }
            else
            {
                if (hideBloodTimer > 0f)
                    hideBloodTimer -= Time.deltaTime;
                else
                {
                    // Destroying the root also removes every sprite parented to it. Clearing the
                    // flag re-arms the trigger for the next hit.
                    DestroyObject(bloodObject);
                    isNeedStartBloodEffect = false;
                    bloodParticles.Clear();
                }
            }
        }
    }

    /// <summary>
    /// Shows a floating label in two chained Timer phases and destroys it at the end. The fade math
    /// treats animationTime as running from 0 to 1. With isNeedFreezeXAxis set, only the height
    /// changes.
    /// </summary>
    public static void AddShowDigitAnimation(string labelText, float labelSize, Vector3 labelStartPosition, Color labelColor, bool isNeedFreezeXAxis = false)
    {
        GameObject expDigits = SpriteCreator.createTextLabel("ShowDigitsObject", labelText, labelSize, TextAnchor.MiddleCenter, TextAlignment.Center, labelColor);

        // Put on the Interface layer with scale zero, so the label is invisible until the first
        // phase grows it.
        expDigits.layer = LayerMask.NameToLayer("Interface");
        expDigits.transform.position = labelStartPosition;
        expDigits.transform.localScale = Vector3.zero;

        TextMesh expDigitsMeshText = expDigits.GetComponent<TextMesh>();
        // Material and font are both swapped to bigFont; a TextMesh renders with its font's
        // material.
        expDigitsMeshText.GetComponent<Renderer>().material = MainInterface.bigFont.material;
        expDigitsMeshText.font = MainInterface.bigFont;

        // Phase one, 0.15 s: eases the scale from 0 to 1 while drifting 0.1 up and 0.05 left in
        // screen-relative units.
        Timer.Add(0.15f,
            (float animationTime) =>
            {
                float resultValue = Mathf.SmoothStep(0f, 1f, animationTime);
                float yPosition = Mathf.Lerp(labelStartPosition.y, labelStartPosition.y + SpriteCreator.getRealSizeY(0.1f), animationTime);
                float xPosition = Mathf.Lerp(labelStartPosition.x, labelStartPosition.x - SpriteCreator.getRealSizeX(0.05f), animationTime);

                expDigits.transform.localScale = new Vector3(resultValue, resultValue, resultValue);
                if (!isNeedFreezeXAxis)
                    expDigits.transform.position = new Vector3(xPosition, yPosition, labelStartPosition.z);
                else
                    expDigits.transform.position = new Vector3(labelStartPosition.x, yPosition, labelStartPosition.z);
            },
            () =>
            {
                // Phase two, 1.5 s, starts at the point where phase one ended.
                Timer.Add(1.5f,
                    (float animationTime) =>
                    {
                        // Opaque for the first third. Alpha then falls linearly: at 0.6667 it is
                        // 0.5, and at 1 it reaches 0.
                        if (animationTime >= 0.3333f)
                        {
                            Color expDigitsColor = expDigits.GetComponent<Renderer>().material.color;
                            expDigitsColor.a = 1f - (animationTime - 0.3333f)/ 0.6667f;
                            expDigits.GetComponent<Renderer>().material.color = expDigitsColor;
                        }

                        // Shrinks from 1 to 0.75 while rising from 0.1 to 0.3.
                        float resultValue = Mathf.SmoothStep(1f, 0.75f, animationTime);
                        expDigits.transform.localScale = new Vector3(resultValue, resultValue, resultValue);
                        float yPosition = Mathf.Lerp(labelStartPosition.y + SpriteCreator.getRealSizeY(0.1f), labelStartPosition.y + SpriteCreator.getRealSizeY(0.3f), animationTime);
                        float xPosition = Mathf.Lerp(labelStartPosition.x - SpriteCreator.getRealSizeX(0.05f), labelStartPosition.x - SpriteCreator.getRealSizeX(0.1f), animationTime);
                        if (!isNeedFreezeXAxis)
                            expDigits.transform.position = new Vector3(xPosition, yPosition, labelStartPosition.z);
                        else
                            expDigits.transform.position = new Vector3(labelStartPosition.x, yPosition, labelStartPosition.z);
                    },
                    () =>
                    {
                        // The label is removed immediately once the fade completes.
                        DestroyImmediate(expDigits);
                    }
                );
            }
        );
    }
}
