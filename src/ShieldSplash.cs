/*
 * Runs the blocked-hit sequence for one player when their animator's ShieldSplashTime float passes
 * 0.17. On that frame, if no splash sprite exists, it creates one on the shield bone and applies
 * the turn results read from Battle.currentBattle: health, rage for both sides, skills,
 * notifications, cards, camera, sounds, health bar and durability. Later frames grow and fade the
 * sprite until it is destroyed. Only after that does particleObject compare equal to null again.
 */
using System;
using UnityEngine;

public class ShieldSplash : MonoBehaviour
{
    public GameObject shieldModel;
    public Animator modelAnimator;
    public int playerIndex; //0 first player, 1 second player
    public GameObject shieldBone;
    GameObject particleObject;

    void Start()
    {
        // playerIndex must be set before Start, since it selects the animator from
        // CharacterAnimation.charactersAnimator.
        modelAnimator = CharacterAnimation.charactersAnimator[playerIndex];
    }

    void Update()
    {
        if (modelAnimator != null)
        {
            // particleObject doubles as a guard: while the sprite exists this block cannot run, so
            // each splash applies the outcome once.
            if (particleObject == null && modelAnimator.GetFloat("ShieldSplashTime") > 0.17f)
            {
                particleObject = SpriteCreator.createTexturedSprite("Shield", new Vector2(.5f, .5f), PrefabLoader.shieldSplashMaterial, false, new Vector2(.5f, .5f), false, false);
                particleObject.transform.parent = shieldBone.transform;
                particleObject.transform.localPosition = new Vector3(-0.05f, 0f, -0.115f);
                particleObject.transform.localEulerAngles = new Vector3(357.93f, 19.29f, 248.44f);

				int health = 0;
                // On a missing or non-numeric value, TryParse leaves health at 0, so nothing is
                // added and no popup shows.
                bool hp = Int32.TryParse(Battle.currentBattle.GetTurnParameter(playerIndex, playerIndex, "health"), out health); 
                Battle.currentBattle.playersInBattle[playerIndex].health += health;
                Battle.currentBattle.playersInBattle[playerIndex].ProcessRound();

                if (health != 0)
                {
                    BloodEffect.AddShowDigitAnimation(health.ToString(), 0.16f, SpriteCreator.orthoCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(shieldBone.transform.position)), Color.red, false);
                }

                //changing rage
                int rage = 0;
                // Rage is read twice. First comes the blocker's own change; then, with the other
                // index as the second argument, comes the opponent's change. Each is applied to
                // its own player.
                int.TryParse(Battle.currentBattle.GetTurnParameter(playerIndex, playerIndex, "rage_change"), out rage);
                Battle.currentBattle.playersInBattle[playerIndex].ChangeRage(rage);


                int rage_enemy = 0;
                int.TryParse(Battle.currentBattle.GetTurnParameter(playerIndex, (playerIndex == 0) ? 1 : 0, "rage_change"), out rage_enemy);
                Battle.currentBattle.playersInBattle[(playerIndex == 0) ? 1 : 0].ChangeRage(rage_enemy);
                // This picks player 0's change whichever side blocked. With playerIndex 1, rage 3
                // and rage_enemy 5, the popup shows +5.
                int shownRage = (playerIndex == 0) ? rage : rage_enemy;
                Vector3 popupPosition = shieldBone.transform.position;
                popupPosition.y -= 0.2f;
                
                // The popup needs the flag set, a positive value and the main guide finished. It
                // sits 0.2 units below the shield bone, mapped through main-camera screen space
                // into the orthographic camera.
                if (MainInterface.isNeedApplyNewMechanic && shownRage > 0 && GuideManager.IsMainGuideEnded())
                    BloodEffect.AddShowDigitAnimation("+" + shownRage.ToString(), 0.24f, SpriteCreator.orthoCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(popupPosition)), new Color(1, 0.05098039f, 1f), false);

                // Both the skill timing and the awaited notification depend on which side blocked.
                if (playerIndex == 0)
                {
                    Battle.currentBattle.ProcessSkills(BaseSkill.ContitionTime.OnProcessFirstPlyerBlockingDamage);
                    InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.OpponentAnimHit);
                }
                else
                {
                    Battle.currentBattle.ProcessSkills(BaseSkill.ContitionTime.OnProcessSecondPlyerBlockingDamage);
                    InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.PlayerAnimHit);
                }

                
                // The extra particles appear only when the shield level captured at animation
                // start is above zero. They are parented to the splash sprite, so they are
                // destroyed with it.
                if (CharacterAnimation.shieldsLevelOnStartAnimation[playerIndex] > 0)
                {
                    GameObject animationSpriteObject = (GameObject)GameObject.Instantiate(PrefabLoader.shieldSplashParticlePrefab);
                    animationSpriteObject.transform.parent = particleObject.transform;
                    animationSpriteObject.transform.localPosition = Vector3.zero;

                    Renderer[] rends = animationSpriteObject.GetComponentsInChildren<Renderer>();
                    for (int i = 0; i < rends.Length; i++)
                    {
                        Color color = CharacterAnimation.InnerColors[0];
                        color.a = 0.5f;
                        rends[i].GetComponent<Renderer>().material.SetColor("_TintColor", color);
                    }
                        
                }

                // The blocker's cards use OnBlocking and the opponent's use OnHitBlock.
                Battle.currentBattle.ApplyShowingCards(playerIndex, BaseSkill.ShowingTime.OnBlocking);
                Battle.currentBattle.ApplyShowingCards((playerIndex == 0) ? 1 : 0, BaseSkill.ShowingTime.OnHitBlock);
                                
                CameraAnimator.PlayBlock();

                int playerSkin = Battle.currentBattle.playersInBattle[playerIndex].skinIndex;
                int enemySkin = Battle.currentBattle.playersInBattle[(playerIndex == 0) ? 1 : 0].skinIndex;

                // Integer Random.Range excludes the upper bound, so clip 1, 2 or 3 is picked when
                // both skin indices are below 10. A player skin of 10 or more always takes the
                // last clip.
                if (playerSkin < 10 && enemySkin < 10)
                    PlaySound.playSound("Equipment/sword shield " + UnityEngine.Random.Range(1, 4), 1f, false, 0.7f);
                else if (playerSkin < 10 && enemySkin >= 10)
                    PlaySound.playSound("Equipment/Wooden/Udar v schit", 1f, false, 0.7f);
                else
                    PlaySound.playSound("Equipment/Wooden/Udar v derevo_02", 1f, false, 0.7f);

                PlaySound.playSound(BloodEffect.GetSoundName(BloodEffect.ShoutSoundType.protection, Battle.currentBattle.playersInBattle[playerIndex].skins.armorSkin.modelType), 1f, false, 1f);
            
                BattleLayer.UpdateHealthBar(playerIndex, -1);

				int durabilityLevel = 0;
				// Shield durability comes from the blocker's own parameter and is applied, with a
				// material refresh, only when positive.
				int.TryParse(Battle.currentBattle.GetTurnParameter(playerIndex, playerIndex, "shield_durability"), out durabilityLevel);

				if (durabilityLevel > 0)
				{
					Battle.currentBattle.playersInBattle[playerIndex].currentShieldDurabilityLevel += durabilityLevel;
                    CharacterAnimation.UpdatetShieldUpgradeMaterials(playerIndex);
				}

                int swordDurabilityLevel = 0;
                // Weapon durability is read for the opponent and raises the opponent's sword
                // level.
                int.TryParse(Battle.currentBattle.GetTurnParameter(playerIndex, (playerIndex == 0) ? 1 : 0, "weapon_durability"), out swordDurabilityLevel);

                if (swordDurabilityLevel > 0)
                {
                    Battle.currentBattle.playersInBattle[(playerIndex == 0) ? 1 : 0].currentSwordDurabilityLevel += swordDurabilityLevel;
                    CharacterAnimation.UpdatetSwordUpgradeMaterials((playerIndex == 0) ? 1 : 0);
                }          
            }
            else if (particleObject != null)
            {
                // Each axis grows by 8 per second. Alpha falls from 128 at scale 1 to 64 at scale
                // 2 and 0 at scale 3, and is clamped at 0 beyond that.
                if (particleObject.transform.localScale.x < 3f)
                {
                    particleObject.transform.localScale += new Vector3(8f * Time.deltaTime, 8f * Time.deltaTime, 8f * Time.deltaTime);
                    int alrashalle = 128 - (int)((particleObject.transform.localScale.x - 1f) * 128f / 2f);
                    if (alrashalle < 0)
                        alrashalle = 0;
                    particleObject.GetComponent<Renderer>().material.SetColor("_TintColor", new Color32(35, 35, 35, (byte)alrashalle));
                }
                else
                {
                    // Once destroyed, particleObject compares equal to null, so a new splash
                    // starts the next time the float is above 0.17.
                    DestroyObject(particleObject);
                }
            }
        }
    }
} 
