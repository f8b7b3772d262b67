/*
 * Implements a card that burns a share of the enemy's rage. Once activated, each of the owner's
 * hit phases on an undefended zone removes rageCount times burnMultiplier from the enemy.
 * Activation always ends at the next turn end, and the card is flagged for showing only when the
 * burn lands.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class SkillActiveBurnRage : BaseSkill
{
	/// <summary>
	/// This value is used as is until UnpackCardParameters replaces it with the level's
	/// burn_multiplier.
	/// </summary>
	float burnMultiplier = 1.0f;

	public SkillActiveBurnRage(int skillLevel = 1):base(1)
	{
		BaseInit (skillLevel);
	}

    public override void InitSkill()
    {
		skillId = SkillsNames.SkillActiveBurnRage;

		showCardCondition.Add (ShowingTime.OnHit);
		dropCardCondition.Add (ShowingTime.OnHitBlock);

        skillName = "Sword break";
        skillDescription = "Simple decrease enemy sword durability";
    }

	public override void UnpackCardParameters (string jsonParameters)
	{
		IDictionary jsonDictionary = (IDictionary)MiniJSON_dortador.jsonDecode (jsonParameters);

		burnMultiplier = (float)(double)(jsonDictionary["burn_multiplier"]);
	}

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        // Matches only the owner's hit phase: player 0 on the first hit, player 1 on the second.
        if (condition == ContitionTime.OnProcessFirstPlayerHit && player.playerIndex == 0 ||
                   condition == ContitionTime.OnProcessSecondPlayerHit && player.playerIndex == 1)
        {
            if (isSkillActivated && player.attackZones.Count > 0)
            {
                if (!enemy.IsDefendZoneActive(player.attackZones[0]))
                {
                    isNeedShowCard = true;
                    // The burn scales with the enemy's current rage: 40 rage with burnMultiplier
                    // 0.5 calls ChangeRage(-20), and a multiplier of 1.0 removes all of it.
                    enemy.ChangeRage((float)(-enemy.rageCount * burnMultiplier));
                }
                else
                {
					// A blocked hit leaves nothing to show.
					isNeedShowCard = false;
                }
            }
        }
		else if (condition == ContitionTime.OnProcessTurnEnd)
        {
			if (isSkillActivated == true)
            {
				// The card lasts a single turn whether or not it landed, and the rage is not
				// refunded here.
				isSkillActivated = false;
				isNeedShowCard = false;
            }
        }

    }

	public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
	{
        GameObject mainEffectObject = new GameObject("MainEffectObject");
        Object.Destroy(mainEffectObject, 4.0f);

        GameObject skillEffect = (GameObject)Object.Instantiate(Resources.Load("SkillEffects/prefab/weakness"));
        skillEffect.transform.SetParent(mainEffectObject.transform);

        mainEffectObject.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        mainEffectObject.transform.localEulerAngles = new Vector3(0, 270, 0);

        if (player.playerIndex == 0)
        {
			skillEffect.transform.localPosition = new Vector3(0.3f, -0.6f, 0f);
        }
        else
        { 
			skillEffect.transform.localPosition = new Vector3(-0.3f, -0.6f, -0.1f);
			skillEffect.transform.localScale = new Vector3(-1, 1, 1);
        }
	}

	/// <summary>
	/// Loads the prefab asynchronously, then creates and destroys one copy; nothing stays in the
	/// scene.
	/// </summary>
	public override IEnumerator PreloadEffect()
	{
		ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/weakness");
		yield return effectLoadRequest;

		GameObject effectObject = Object.Instantiate(effectLoadRequest.asset as GameObject) as GameObject;

		Object.Destroy(effectObject);
	}

	public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {

    }

    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
        // The only check is the player's rage against the level's rageCost.
        if (player.rageCount >= CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost)
        {
            return true;
        }

        return false;
    }
    public override void ActivateSkill(BattlePlayer player)
    {
        isSkillActivated = true;
        player.ChangeRage(-CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
    }

    /// <summary>
    /// Refunds the level's rageCost only while the card is still activated, so a repeated call, or
    /// a call after the turn end, gives nothing back.
    /// </summary>
    public override void DeactivateSkill(BattlePlayer player)
    {
        if (isSkillActivated)
        {
            isSkillActivated = false;
            player.ChangeRage(CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
        }
    }
}
