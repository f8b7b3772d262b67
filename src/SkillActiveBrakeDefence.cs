/*
 * Implements a paid card that wounds one enemy zone. After activation, the owner's next hit on an
 * undefended zone raises the enemy's incoming multiplier for that zone by debuffValue. Turn starts
 * advance roundCount while the wound lasts, and a turn end at or past maxRoundCount subtracts the
 * same amount, so the multiplier returns to its earlier value. A hit on a defended zone, or a turn
 * with no landed hit, ends the activation and keeps the rage that was spent. Rage is paid in
 * ActivateSkill and given back only through DeactivateSkill.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class SkillActiveBrakeDefence : BaseSkill
{
    /// <summary>
    /// The zone index is saved when the wound lands, so the turn-end step removes the debuff from
    /// the same zone.
    /// </summary>
    private int woundZone;
    private bool isEnemyWounded;

    private int roundCount;

    private int maxRoundCount;
    private float debuffValue; 

	/// <summary>
	/// base(1) builds the card at index 0 and runs InitSkill; BaseInit then reads the requested
	/// level's parameters.
	/// </summary>
	public SkillActiveBrakeDefence(int skillLevel = 1):base(1)
	{
		BaseInit (skillLevel);
	}

    public override void InitSkill()
    {
		skillId = SkillsNames.SkillActiveBrakeDefence;

		showCardCondition.Add (ShowingTime.OnHit);
		dropCardCondition.Add (ShowingTime.OnHitBlock);

        skillName = "Sword break";
        skillDescription = "Simple decrease enemy sword durability";
    }

	public override void UnpackCardParameters (string jsonParameters)
	{
		IDictionary jsonDictionary = (IDictionary)MiniJSON_dortador.jsonDecode (jsonParameters);

		// JSON numbers come back as double, so they are unboxed as double and then truncated to
		// int or narrowed to float. A missing key makes the cast throw.
		maxRoundCount = (int)(double)(jsonDictionary["round_cout"]);
		debuffValue = (float)(double)(jsonDictionary["debuff_value"]);
	}

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy )
    {
        if (condition == ContitionTime.OnProcessTurnStart)
        {
            if (isEnemyWounded)
            {
                roundCount++;
            }
        }
        else if (condition == ContitionTime.OnProcessFirstPlayerHit && player.playerIndex == 0 ||
                    condition == ContitionTime.OnProcessSecondPlayerHit && player.playerIndex == 1)
        {
            // The enclosing branch runs only on the owner's own hit phase (&& binds before ||):
            // player 0 on the first hit, player 1 on the second.
            if (isSkillActivated && !isEnemyWounded)
            {
                if (player.attackZones.Count > 0 && !enemy.IsDefendZoneActive(player.attackZones[0]))
                {
                    woundZone = player.attackZones[0];

                    // Adds rather than sets, so other changes to this multiplier survive. For
                    // example, 1.0 with debuffValue 0.5 becomes 1.5 and later drops back to 1.0.
                    enemy.zoneRecieveMultiplier[woundZone] += debuffValue;

                    isEnemyWounded = true;

					isSkillInProgress = true;
					isNeedShowCard = true;
                }
                else
                {
                    // A defended or absent attack ends the activation. The rage stays spent
                    // because DeactivateSkill is not called.
                    isSkillActivated = false;
                }
            }
        }
        else if (condition == ContitionTime.OnProcessTurnEnd)
        {
            if (isSkillActivated == true)
            {
                if (isEnemyWounded)
                {
                    // Trace with maxRoundCount 2: the wound lands on turn T with roundCount 0. The
                    // next two turn starts bring it to 1 and then 2, and the end of turn T+2
                    // removes the debuff.
                    if (roundCount >= maxRoundCount)
                    {
                        enemy.zoneRecieveMultiplier[woundZone] -= debuffValue;

                        isEnemyWounded = false;
                        isSkillActivated = false;
						isSkillInProgress = false;
                    }
                }
                else
                { 
                    // The card was activated but never landed this turn, so the activation lapses.
                    isSkillActivated = false;
                }
            }
        }
    }

	public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
	{
        GameObject mainEffectObject = new GameObject("MainEffectObject");
        // Destroying the parent after 4 seconds also destroys the effect parented under it.
        Object.Destroy(mainEffectObject, 4.0f);

        GameObject skillEffect = (GameObject)Object.Instantiate(Resources.Load("SkillEffects/prefab/wound"));
        skillEffect.transform.SetParent(mainEffectObject.transform);

        // worldPositionStays false keeps the local transform relative to
        // CharacterAnimation.instance.
        mainEffectObject.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        mainEffectObject.transform.localEulerAngles = new Vector3(0, 270, 0);

        if (player.playerIndex == 0)
        {
            skillEffect.transform.localPosition = new Vector3(0.3f, -0.6f, -0.3f);
        }
        else
        { 
            // For player 1, the offset is mirrored and the X scale is flipped, so the effect faces
            // the other way.
            skillEffect.transform.localPosition = new Vector3(-0.3f, -0.6f, -0.3f);
            skillEffect.transform.localScale = new Vector3(-1, 1, 1);
        }
	}

	/// <summary>
	/// Loads the prefab asynchronously, then creates and destroys one copy; nothing stays in the
	/// scene.
	/// </summary>
	public override IEnumerator PreloadEffect()
	{
		ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/wound");
		yield return effectLoadRequest;

		GameObject effectObject = Object.Instantiate(effectLoadRequest.asset as GameObject) as GameObject;

		Object.Destroy(effectObject);
	}

	public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {
	
    }

    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
		// Activation is refused while the card is activated or a wound is still running, so
		// debuffs on the multiplier never stack.
		if (!isSkillActivated && !isEnemyWounded && player.rageCount >= CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost)
		{
			return true;
		}

	    return false;
    }
    public override void ActivateSkill(BattlePlayer player)
    {
        isSkillActivated = true;
        isEnemyWounded = false;

        // The round count restarts for the new wound.
        roundCount = 0;
        player.ChangeRage(-CardsCatalog.cards [GetSkillId ()].levels [cardLevel].rageCost);

    }

    public override void DeactivateSkill(BattlePlayer player)
    {
        if (isSkillActivated)
        {
            isSkillActivated = false;
            player.ChangeRage(CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
        }
    }

	int reserve_woundZone;
	int reserve_roundCount;
	bool reserve_isEnemyWounded;

	bool reserve_isSkillActivated;
	bool reserve_isSkillInProgress;
	/// <summary>
	/// Saves the wound state and flags. debuffValue and maxRoundCount come from the catalogue and
	/// are not saved.
	/// </summary>
	public override void PushSkillParameters()
	{
		base.PushSkillParameters ();

		reserve_woundZone = woundZone;
		reserve_roundCount = roundCount;
		reserve_isEnemyWounded = isEnemyWounded;

		reserve_isSkillActivated = isSkillActivated;
		reserve_isSkillInProgress = isSkillInProgress;
	}
	public override void PopSkillParameters()
	{
		base.PopSkillParameters ();

		woundZone = reserve_woundZone;
		roundCount = reserve_roundCount;
		isEnemyWounded = reserve_isEnemyWounded;

		isSkillActivated = reserve_isSkillActivated;
		isSkillInProgress = reserve_isSkillInProgress;
	}

	public override void RestoreStateFromDictionary(IDictionary stateParameters)
    {
		base.RestoreStateFromDictionary (stateParameters);

		if (stateParameters.Contains("wound_zone"))
		{
			woundZone = (int)(double)stateParameters["wound_zone"];
		}

		if (stateParameters.Contains("is_enemy_wounded"))
		{
			isEnemyWounded = (bool)stateParameters["is_enemy_wounded"];
		}

		if (stateParameters.Contains("round_count"))
		{
			roundCount = (int)(double)stateParameters["round_count"];
		}
    }
}
