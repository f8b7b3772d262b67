/*
 * Implements a stun card that lowers the enemy's outgoing damage in all four zones by
 * enemyDebuffValue for several turns. Activation sets a pending request, and the debuff lands only
 * if the first attack zone is undefended. It lands at turn start when the owner presses attack
 * first, and in the owner's hit phase otherwise. While the enemy is injured, the debuff is
 * subtracted at every turn start and added back at every turn end, and each turn end counts one
 * round until maxRoundCount ends the injury. isDoubleCardShowed prevents a second showing when the
 * card was already shown at turn start.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class SkillActiveContusion : BaseSkill
{
    private int roundCount;
	/// <summary>
	/// Default used until UnpackCardParameters reads round_count.
	/// </summary>
	private int maxRoundCount = 3;
    private bool isEnemyInjured;

    /// <summary>
    /// True between a turn's subtraction and that turn's restore, so the restore runs only after a
    /// subtraction.
    /// </summary>
    private bool isSkillApplied;
    /// <summary>
    /// The pending landing. ActivateSkill sets it, and it is cleared once a landing check has been
    /// made or the turn ends.
    /// </summary>
    private bool isNeedApplyEnemyDebuff;
    private float enemyDebuffValue;

	/// <summary>
	/// Marks a showing already requested at turn start, so the hit phase does not request another.
	/// </summary>
	private bool isDoubleCardShowed;


	public SkillActiveContusion(int skillLevel = 1):base(1)
	{
		BaseInit (skillLevel);
	}

    public override void InitSkill()
    {
		skillId = SkillsNames.SkillActiveContusion;

		showCardCondition.Add (ShowingTime.OnStartAttackAnimation);
		dropCardCondition.Add (ShowingTime.OnHitBlock);

        skillName = "Sword break";
        skillDescription = "Simple decrease enemy sword durability";
    }

	public override void UnpackCardParameters (string jsonParameters)
	{
		IDictionary jsonDictionary = (IDictionary)MiniJSON_dortador.jsonDecode (jsonParameters);

		enemyDebuffValue = (float)(double)(jsonDictionary["debuff_value"]);
		maxRoundCount = (int)(double)(jsonDictionary["round_count"]);;
	}

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        // Read for isPlayerFirstPressAttack, which decides whether the debuff can land at turn
        // start.
        AdvancedBattle currentBattle = Battle.currentBattle;

		if (condition == ContitionTime.OnProcessTurnStart)
        {
			if (isNeedApplyEnemyDebuff)
			{
				// The owner presses attack first: the debuff lands now if the zone is open, and
				// the pending flag clears either way.
				if (currentBattle.isPlayerFirstPressAttack && player.playerIndex == 0 ||
		            (!currentBattle.isPlayerFirstPressAttack && player.playerIndex == 1))
				{
					if (player.attackZones.Count > 0 && !enemy.IsDefendZoneActive(player.attackZones[0]))
					{
						isEnemyInjured = true;
						roundCount = 0;

						isNeedShowCard = true;

						isSkillInProgress = true;
					}
					isNeedApplyEnemyDebuff = false;
				}
			}

			// Still pending means the owner attacks second. An open zone only requests the showing
			// now, while a defended zone drops the request.
			if (isNeedApplyEnemyDebuff && player.attackZones.Count > 0)
			{
				if (!enemy.IsDefendZoneActive(player.attackZones[0]))
				{
					isNeedShowCard = true;
					isDoubleCardShowed = true;
				}
				else
				{
					isNeedApplyEnemyDebuff = false;
				}
			}


			// This also runs in the same call right after a turn-start landing, so that turn
			// already carries the debuff.
			if (isEnemyInjured)
            {
               isSkillApplied = true;
               enemy.zoneDamageMultiplier[0] -= enemyDebuffValue;
               enemy.zoneDamageMultiplier[1] -= enemyDebuffValue;
               enemy.zoneDamageMultiplier[2] -= enemyDebuffValue;
               enemy.zoneDamageMultiplier[3] -= enemyDebuffValue;
            }
        }
        else if (condition == ContitionTime.OnProcessTurnEnd)
        {
			// An activation lasts one turn; if nothing landed by its end, the rage stays spent.
			if (isSkillActivated || isNeedApplyEnemyDebuff)
			{
				isSkillActivated = false;
				isNeedApplyEnemyDebuff = false;
			}
            if (isSkillApplied)
            {
                isSkillApplied = false;
                enemy.zoneDamageMultiplier[0] += enemyDebuffValue;
                enemy.zoneDamageMultiplier[1] += enemyDebuffValue;
                enemy.zoneDamageMultiplier[2] += enemyDebuffValue;
                enemy.zoneDamageMultiplier[3] += enemyDebuffValue;

                // First-attacker trace with maxRoundCount 3: roundCount is 0 on turn T and reaches
                // 1 at the end of T, 2 at the end of T+1 and 3 at the end of T+2. The debuff
                // therefore covers three turns, including T.
                roundCount++;
                if (roundCount >= maxRoundCount)
                {
                    isEnemyInjured = false;
					isSkillInProgress = false;
					isSkillActivated = false;
                }
            }
        }
        else if (condition == ContitionTime.OnProcessFirstPlayerHit && player.playerIndex == 0 ||
                    condition == ContitionTime.OnProcessSecondPlayerHit && player.playerIndex == 1)
        {
            if (isNeedApplyEnemyDebuff)
            {
                if (player.attackZones.Count > 0 && !enemy.IsDefendZoneActive(player.attackZones[0]))
                {
                    isEnemyInjured = true;
                    // Starting at -1 makes this turn's end bring the count to 0. With
                    // maxRoundCount 3, the debuff then runs through three full turns after the
                    // hit.
                    roundCount = -1;

					if (!isDoubleCardShowed) {
						isNeedShowCard = true;
					}
					isDoubleCardShowed = false;

					isSkillInProgress = true;
					isSkillApplied = true;

					// The debuff is applied here directly because this turn's turn-start
					// subtraction has already passed; isSkillApplied makes the turn end undo it.
					enemy.zoneDamageMultiplier[0] -= enemyDebuffValue;
					enemy.zoneDamageMultiplier[1] -= enemyDebuffValue;
					enemy.zoneDamageMultiplier[2] -= enemyDebuffValue;
					enemy.zoneDamageMultiplier[3] -= enemyDebuffValue;
                }

                isNeedApplyEnemyDebuff = false;
            }
        }
    }

	public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
	{
        GameObject mainEffectObject = new GameObject("MainEffectObject");
        Object.Destroy(mainEffectObject, 4.0f);

        GameObject skillEffect = (GameObject)Object.Instantiate(Resources.Load("SkillEffects/prefab/Shock"));
        skillEffect.transform.SetParent(mainEffectObject.transform);

        mainEffectObject.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        mainEffectObject.transform.localEulerAngles = new Vector3(0, 270, 0);

        if (player.playerIndex == 0)
        {
            skillEffect.transform.localPosition = new Vector3(0.3f, -0.6f, -0.3f);
        }
        else
        { 
            skillEffect.transform.localPosition = new Vector3(-0.3f, -0.6f, -0.3f);
            skillEffect.transform.localScale = new Vector3(-1, 1, 1);
        }
	}

	public override IEnumerator PreloadEffect()
	{
		ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/Shock");
		yield return effectLoadRequest;

		GameObject effectObject = Object.Instantiate(effectLoadRequest.asset as GameObject) as GameObject;

		Object.Destroy(effectObject);
	}

	public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {

    }

    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
        // Activation is refused while the enemy is injured, so the four multipliers are never
        // lowered twice.
        if (!isEnemyInjured && player.rageCount >= CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost)
        {
            return true;
        }

        return false;
    }
    public override void ActivateSkill(BattlePlayer player)
    {
        isSkillActivated = true;
        // The debuff is only requested here; it lands at the next turn start or hit phase.
        isNeedApplyEnemyDebuff = true;

        player.ChangeRage(-CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
    }

    public override void DeactivateSkill(BattlePlayer player)
    {
        if (isSkillActivated)
        {
            isSkillActivated = false;
            isNeedApplyEnemyDebuff = false;
            player.ChangeRage(CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
        }
    }

	/// <summary>
	/// Returns every flag except isSkillApplied to false.
	/// </summary>
	public override void ResetSkill()
	{
		isSkillActivated = false;
		isNeedApplyEnemyDebuff = false;
		isEnemyInjured = false;
		isNeedShowCard = false;
		isDoubleCardShowed = false;
		isSkillInProgress = false;
	}


	int reserve_roundCount;
	bool reserve_isEnemyInjured;

	bool reserve_isSkillApplied;
	bool reserve_isNeedApplyEnemyDebuff;
	float reserve_enemyDebuffValue;

	bool reserve_isDoubleCardShowed;
	int reserve_maxRoundCount = 3;

	/// <summary>
	/// Also saves enemyDebuffValue and maxRoundCount, so a Pop restores the level values together
	/// with the round state.
	/// </summary>
	public override void PushSkillParameters()
	{
		base.PushSkillParameters ();

		reserve_roundCount = roundCount;
		reserve_isEnemyInjured = isEnemyInjured;

		reserve_isSkillApplied = isSkillApplied;
		reserve_isNeedApplyEnemyDebuff = isNeedApplyEnemyDebuff;
		reserve_enemyDebuffValue = enemyDebuffValue;

		reserve_maxRoundCount = maxRoundCount;

		reserve_isDoubleCardShowed = isDoubleCardShowed;
	}

	public override void PopSkillParameters()
	{
		base.PopSkillParameters ();

		roundCount = reserve_roundCount;
		isEnemyInjured = reserve_isEnemyInjured;

		isSkillApplied = reserve_isSkillApplied;
		isNeedApplyEnemyDebuff = reserve_isNeedApplyEnemyDebuff;
		enemyDebuffValue = reserve_enemyDebuffValue;

		maxRoundCount = reserve_maxRoundCount;

		isDoubleCardShowed = reserve_isDoubleCardShowed;
	}

	/// <summary>
	/// Each key is optional; round_count arrives as a double and is truncated to int.
	/// </summary>
	public override void RestoreStateFromDictionary(IDictionary stateParameters)
    {
		base.RestoreStateFromDictionary (stateParameters);

		if (stateParameters.Contains("is_skill_applied"))
        {
            isSkillApplied = (bool)stateParameters["is_skill_applied"];
        }

        if (stateParameters.Contains("is_enemy_injured"))
        {
            isEnemyInjured = (bool)stateParameters["is_enemy_injured"];
        }

        if (stateParameters.Contains("is_need_apply_enemy_debuff"))
        {
            isNeedApplyEnemyDebuff = (bool)stateParameters["is_need_apply_enemy_debuff"];
        }

        if (stateParameters.Contains("round_count"))
        {
            roundCount = (int)(double)stateParameters["round_count"];
        }
    }
}
