/*
 * Implements six active skill cards and two small helpers. Every card follows the same cycle.
 * IsSkillCanBeActivated checks rage against the cost from CardsCatalog, ActivateSkill spends that
 * rage and may change the player's attack or defend zone count, and DeactivateSkill refunds
 * exactly what was taken while the activation flag is still set. CheckSkillConditions reacts to
 * turn phases, and ApplySkillEffect writes damageChange at a given priority level. Tuning values
 * come from a JSON string in UnpackCardParameters. A card asks to be displayed by setting
 * isNeedShowCard, after which OnShowingSkillEffect spawns its prefab. SkinManager converts four
 * equipment skins to and from a flat string dictionary, and the last static class only keeps
 * flags.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class SkillActiveDoubleShield : BaseSkill
{
	/// <summary>
	/// Amount subtracted from each of the player's four zone damage multipliers during a turn in
	/// which the card is active. It is set from the card's player_damage_debuff parameter.
	/// </summary>
	private float playerDamageDebuff;

    public SkillActiveDoubleShield(int skillLevel = 1) : base(1)
    {
	    BaseInit (skillLevel);
    }

    public override void InitSkill()
    {
        skillId = SkillsNames.SkillActiveDoubleShield;
        showCardCondition.Add(ShowingTime.OnBlocking);
        dropCardCondition.Add(ShowingTime.OnDamaging);
        skillName = "Sword break";
        skillDescription = "Simple decrease enemy sword durability";
    }

    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary jsonData = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);
        // The decoder's numbers are unboxed as double and then narrowed to float. Unboxing needs
        // exactly a boxed double, so a missing key or a value of another type makes this line
        // throw.
        playerDamageDebuff = (float)(double)jsonData["player_damage_debuff"];
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart)
        {
            // The debuff is applied only at the start of a turn in which the card is active. The
            // OnProcessTurnEnd branch below removes it.
            if (isSkillActivated == true)
            {
                isNeedShowCard = true;

                // All four multipliers drop by the same amount. With a debuff of 0.25, a
                // multiplier of 1.0 becomes 0.75 for this turn, and the turn-end branch adds the
                // 0.25 back. The subtraction and the addition must stay symmetric.
                player.zoneDamageMultiplier[0] -= playerDamageDebuff;
                player.zoneDamageMultiplier[1] -= playerDamageDebuff;
                player.zoneDamageMultiplier[2] -= playerDamageDebuff;
                player.zoneDamageMultiplier[3] -= playerDamageDebuff;
            }
        }
        else if ((condition == ContitionTime.OnProcessFirstPlyerBlockingDamage && player.playerIndex == 0) || (condition == ContitionTime.OnProcessSecondPlyerBlockingDamage && player.playerIndex == 1))
        {
            if (isSkillActivated == true)
            {
                isNeedShowCard = true;
            }

        }
        else if (condition == ContitionTime.OnProcessTurnEnd && isSkillActivated == true)
        {
            // The multipliers are restored only when isSkillActivated is still true at turn end.
            // Clearing the flag here also stops a later refund in DeactivateSkill.
            isSkillActivated = false;
            isNeedShowCard = false;

            player.zoneDamageMultiplier[0] += playerDamageDebuff;
            player.zoneDamageMultiplier[1] += playerDamageDebuff;
            player.zoneDamageMultiplier[2] += playerDamageDebuff;
            player.zoneDamageMultiplier[3] += playerDamageDebuff;
        }
    }
    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        // The container is scheduled for destruction after 4 seconds. Unity destroys its children
        // with it, so the effect lives exactly as long as the container.
        UnityEngine.GameObject effectContainer = new UnityEngine.GameObject("MainEffectObject");
        UnityEngine.Object.Destroy(effectContainer, 4.0f);

        UnityEngine.GameObject shieldFXEffect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("SkillEffects/prefab/double_shield")) as UnityEngine.GameObject;
        shieldFXEffect.transform.SetParent(effectContainer.transform);

        // Passing false keeps the container's local transform relative to the character animation
        // root. The 270 degree Y rotation then orients the effect in that space.
        effectContainer.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        effectContainer.transform.localEulerAngles = new UnityEngine.Vector3(0, 270, 0);
        // Player 0 places the effect at +0.3 on x. Player 1 uses -0.3 and a -1 x scale, which
        // mirrors the effect to the opposite side.
        if (player.playerIndex == 0)
        {
            shieldFXEffect.transform.localPosition = new UnityEngine.Vector3(0.3f, -0.6f, -0.3f);
        }
        else
        {
            shieldFXEffect.transform.localPosition = new UnityEngine.Vector3(-0.3f, -0.6f, -0.3f);
            shieldFXEffect.transform.localScale = new UnityEngine.Vector3(-1, 1, 1);
        }
    }

    public override IEnumerator PreloadEffect()
    {
        // The coroutine loads the prefab asynchronously and waits for it. It then creates one
        // instance and destroys it at once, so the asset is already in memory when the card is
        // first shown. Object.Destroy only removes the object at the end of the frame. If the path
        // yields no GameObject, Instantiate receives null and throws.
        UnityEngine.ResourceRequest effectLoadRequest = UnityEngine.Resources.LoadAsync< UnityEngine.GameObject >("SkillEffects/prefab/double_shield");
        yield return effectLoadRequest;
        UnityEngine.GameObject effectObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(effectLoadRequest.asset as UnityEngine.GameObject);
        UnityEngine.Object.Destroy(effectObject);
    }
    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {
        
    }

    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
        // Activation needs rage at least equal to the cost at this card's level. With a cost of
        // 30, rage 30 passes and rage 29 fails.
        if (player.rageCount >= CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost)
        {
            return true;
        }
        return false;
    }

    public override void ActivateSkill(BattlePlayer player)
    {
        // Activation raises the defend zone count to 3 and deducts the cost. DeactivateSkill
        // reverses both: it returns the zone count to 2 and refunds the same cost.
        isSkillActivated = true;
        player.SetDefendZonesCount(3);
        player.ChangeRage(-CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
    }

    public override void DeactivateSkill(BattlePlayer player)
    {
        // The flag check stops a repeated call, or a call after the turn-end branch has cleared
        // the flag, from refunding rage again.
        if (isSkillActivated == true)
        {
            isSkillActivated = false;
            player.SetDefendZonesCount(2);
            player.ChangeRage(CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
        }
    }
}

public class SkillActiveFeint : BaseSkill
{
	/// <summary>
	/// Carries the activation from the turn start into the priority 3 pass of ApplySkillEffect.
	/// </summary>
	bool isNeedAddDamage = false;
  

    public SkillActiveFeint(int skillLevel = 1) : base(1)
    {
	    BaseInit (skillLevel);
    }

    public override void InitSkill()
    {
        skillId = SkillsNames.SkillActiveFeint;
        showCardCondition.Add(ShowingTime.OnStartAttackAnimation);
        skillName = "Sword break";
        skillDescription = "Simple decrease enemy sword durability";
    }

    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary jsonData = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart && isSkillActivated == true)
        {
            // Turn start consumes the activation: the pending flag is set and isSkillActivated is
            // cleared. After this point DeactivateSkill no longer refunds.
            isNeedAddDamage = true;
            isSkillActivated = false;
        }
    }


    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        UnityEngine.GameObject effectContainer = new UnityEngine.GameObject("MainEffectObject");
        UnityEngine.Object.Destroy(effectContainer, 4.0f);

        UnityEngine.GameObject stuntFXEffect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("SkillEffects/prefab/stunt")) as UnityEngine.GameObject;
        stuntFXEffect.transform.SetParent(effectContainer.transform);

        effectContainer.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        effectContainer.transform.localEulerAngles = new UnityEngine.Vector3(0, 270, 0);
        // Both players use the same position. Only player 1 is mirrored, by the -1 x scale.
        stuntFXEffect.transform.localPosition = new UnityEngine.Vector3(0f, -0.6f, 0);
        if (player.playerIndex == 1)
        {
            stuntFXEffect.transform.localScale = new UnityEngine.Vector3(-1, 1, 1);
        }
    }

    public override IEnumerator PreloadEffect()
    {
        // Same warm-up as the other cards, here for the stunt prefab.
        UnityEngine.ResourceRequest effectLoadRequest = UnityEngine.Resources.LoadAsync<UnityEngine.GameObject>("SkillEffects/prefab/stunt");
        yield return effectLoadRequest;
        UnityEngine.GameObject effectObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(effectLoadRequest.asset as UnityEngine.GameObject);
        UnityEngine.Object.Destroy(effectObject);
    }
    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {
        // At priority 3 the pending flag only marks the card for display and is then cleared.
        // damageChange is not touched here.
        if (priorityLevel == 3)
        {
            if (isNeedAddDamage == true)
            {
                isNeedShowCard = true;
                isNeedAddDamage = false;
            }
        }
    }

    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
        if (player.rageCount >= CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost)
        {
            return true;
        }
        return false;
    }

    public override void ActivateSkill(BattlePlayer player)
    {
        isSkillActivated = true;
        // The attack zone count becomes 2 on activation and returns to 1 on deactivation, together
        // with the rage refund.
        player.SetAttackZonesCount(2);
        player.ChangeRage(-CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
    }

    public override void DeactivateSkill(BattlePlayer player)
    {
        if (isSkillActivated == true)
        {
            isSkillActivated = false;
            player.SetAttackZonesCount(1);
            player.ChangeRage(CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
        }
    }
}

public class SkillActiveFinalHit : BaseSkill
{
	bool isNeedAddDamage = false;
	/// <summary>
	/// Rage captured at activation. Both the damage formula and the refund in DeactivateSkill use
	/// it.
	/// </summary>
	float usedRage = 0f;
	/// <summary>
	/// These defaults hold until UnpackCardParameters overwrites them from max_damage and
	/// multiplier.
	/// </summary>
	private float maxDamage = 1000f;
	private float multiplier = 1f;

    public SkillActiveFinalHit(int skillLevel = 1) : base(1)
    {
	    BaseInit (skillLevel);
    }

    public override void InitSkill()
    {
        skillId = SkillsNames.SkillActiveFinalHit;
        showCardCondition.Add(ShowingTime.OnStartAttackAnimation);
        skillName = "Sword break";
        skillDescription = "Simple decrease enemy sword durability";
    }

    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary jsonData = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);
        maxDamage = (float)(double)jsonData["max_damage"];
        multiplier = (float)(double)jsonData["multiplier"];
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart)
        {
            if (isSkillActivated == true)
            {
                // Turn start only queues the damage. The activation flag stays set until turn end,
                // so DeactivateSkill can still refund before then.
                isNeedAddDamage = true;
            }
        }
        else if (condition == ContitionTime.OnProcessTurnEnd)
        {
            // Cleared at every turn end, whether or not the card was used. After this a refund is
            // no longer possible.
            isSkillActivated = false;
        }
    }
    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        UnityEngine.GameObject effectContainer = new UnityEngine.GameObject("MainEffectObject");
        UnityEngine.Object.Destroy(effectContainer, 4.0f);

        UnityEngine.GameObject burstFXEffect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("SkillEffects/prefab/burst")) as UnityEngine.GameObject;
        burstFXEffect.transform.SetParent(effectContainer.transform);
        effectContainer.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        effectContainer.transform.localEulerAngles = new UnityEngine.Vector3(0, 270, 0);
		burstFXEffect.transform.localPosition = new UnityEngine.Vector3(0, -0.6f, 0);
		if (player.playerIndex == 1) {
			burstFXEffect.transform.localScale = new UnityEngine.Vector3(-1, 1, 1);
		}
    }

    public override IEnumerator PreloadEffect()
    {
        UnityEngine.ResourceRequest effectLoadRequest = UnityEngine.Resources.LoadAsync< UnityEngine.GameObject >("SkillEffects/prefab/burst");
        yield return effectLoadRequest;
        UnityEngine.GameObject effectObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(effectLoadRequest.asset as UnityEngine.GameObject);
        UnityEngine.Object.Destroy(effectObject);
    }
    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {
        if (priorityLevel == 1)
        {
            if (isNeedAddDamage == true)
            {
				// Damage scales with the rage spent: round((maxDamage * usedRage / 120) ^
				// multiplier). With maxDamage 1000, multiplier 1 and 60 rage this gives 500, and
				// 120 rage gives 1000. A multiplier above 1 makes the result grow faster than the
				// rage.
				damageChange = UnityEngine.Mathf.RoundToInt(UnityEngine.Mathf.Pow(maxDamage * usedRage / 120F, multiplier));
                isNeedShowCard = true;
                isNeedAddDamage = false;
            }
            else
            {
                // When nothing is pending at priority 1, zero is written, so a value from an
                // earlier turn is never reused.
                damageChange = 0;
            }
        }
    }

    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
        // Any positive rage allows activation. No catalog cost applies, because the card spends
        // all rage.
        if (player.rageCount > 0)
        {
            return true;
        }
        return false;
    }

    public override void ActivateSkill(BattlePlayer player)
    {
        isSkillActivated = true;
        // All current rage is stored and then removed, leaving the player at 0. DeactivateSkill
        // adds the stored amount back.
        usedRage = player.rageCount;
        player.ChangeRage(-player.rageCount);
    }

    public override void DeactivateSkill(BattlePlayer player)
    {
        if (isSkillActivated == true)
        {
            isSkillActivated = false;
            player.ChangeRage(usedRage);
        }
    }
}

public class SkillActiveHeal : BaseSkill
{
	/// <summary>
	/// Defaults to 1000 until heal_value overwrites it. The value is unboxed as double and
	/// truncated toward zero, so 750.9 becomes 750.
	/// </summary>
	private int healValue = 1000;

    public SkillActiveHeal(int skillLevel = 1) : base(1)
    {
	    BaseInit (skillLevel);
    }

    public override void InitSkill()
    {
        skillId = SkillsNames.SkillActiveHeal;
        showCardCondition.Add(ShowingTime.OnTurnStart);
        skillName = "Sword break";
        skillDescription = "Simple decrease enemy sword durability";
    }

    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary jsonData = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);
        healValue = (int)(double)jsonData["heal_value"];
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart && isSkillActivated == true)
        {
            // The heal happens at the start of the turn after activation and consumes the
            // activation in the same step, so each activation heals once.
            isSkillActivated = false;
            // health and controlHealth rise by the same amount. With healValue 1000 and health
            // 3000, health becomes 4000. The player's health bar is refreshed right after.
            player.health += healValue;
            player.controlHealth += healValue;
            BattleLayer.UpdateHealthBar(player.playerIndex, -1f);
            isNeedShowCard = true;
        }
    }
    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        UnityEngine.GameObject effectContainer = new UnityEngine.GameObject("MainEffectObject");
        UnityEngine.Object.Destroy(effectContainer, 4.0f);

        UnityEngine.GameObject healFXEffect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("SkillEffects/prefab/healing")) as UnityEngine.GameObject;
        healFXEffect.transform.SetParent(effectContainer.transform);

        effectContainer.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        effectContainer.transform.localEulerAngles = new UnityEngine.Vector3(0, 270, 0);
        // Only player 0 also gets the floating number. After 0.5 seconds, Timer shows the heal,
        // for example "+1000", in red at an x coordinate taken from SpriteCreator for index 0.
        if (player.playerIndex == 0)
        {
            healFXEffect.transform.localPosition = new UnityEngine.Vector3(0.15f, -0.6f, -0.3f);

            Timer.Add( 0.5f, () =>
            {
                BloodEffect.AddShowDigitAnimation("+"+healValue.ToString(), 0.16f, new UnityEngine.Vector3(SpriteCreator.getRealXCoordinate(0) + 2.0f, -2.5f, 0), UnityEngine.Color.red, true);
            });
        }
        else
        {
            // For player 1 the effect sits on the other side and is mirrored by the -1 x scale.
            healFXEffect.transform.localPosition = new UnityEngine.Vector3(-0.15f, -0.6f, -0.3f);
            healFXEffect.transform.localScale = new UnityEngine.Vector3(-1, 1, 1);
        }
    }

    public override IEnumerator PreloadEffect()
    {
        UnityEngine.ResourceRequest effectLoadRequest = UnityEngine.Resources.LoadAsync< UnityEngine.GameObject >("SkillEffects/prefab/healing");
        yield return effectLoadRequest;
        UnityEngine.GameObject effectObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(effectLoadRequest.asset as UnityEngine.GameObject);
        UnityEngine.Object.Destroy(effectObject);
    }
    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {

    }
    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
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

    public override void DeactivateSkill(BattlePlayer player)
    {
        if (isSkillActivated == true)
        {
            isSkillActivated = false;
            player.ChangeRage(CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
        }
    }
}

public class SkillActiveRageBurst : BaseSkill
{
	/// <summary>
	/// Turns counted since activation. ActivateSkill resets it, PushSkillParameters saves it, and
	/// it can be restored from saved state.
	/// </summary>
	private int roundCount = 0;
	/// <summary>
	/// Number of turns the card stays active, read from the card's round_count parameter.
	/// </summary>
	private int maxRoundCount;

	/// <summary>
	/// Snapshot of roundCount taken by PushSkillParameters and put back by PopSkillParameters.
	/// </summary>
	private int push_roundCount;

    public SkillActiveRageBurst(int skillLevel = 1) : base(1)
    {
	    BaseInit (skillLevel);
    }

    public override void InitSkill()
    {
        skillId = SkillsNames.SkillActiveRageBurst;
        showCardCondition.Add(ShowingTime.OnTurnStart);
        skillName = "Sword break";
        skillDescription = "Simple decrease enemy sword durability";
    }

    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary jsonData = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);
        maxRoundCount = (int)(double)jsonData["round_count"];
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart)
        {
            if (isSkillActivated == true)
            {
                // Each turn start while the card is active counts one round, marks the skill in
                // progress and shows the card again.
                isSkillInProgress = true;
                roundCount++;
                isNeedShowCard = true;
            }
        }
        else if (condition == ContitionTime.OnProcessTurnEnd)
        {
            // The burst ends at the turn end where the count reaches maxRoundCount. With
            // maxRoundCount 3, the card is shown on three turn starts and ends after the third
            // turn. With 0 or less, it ends after the first turn.
            if (isSkillActivated == true && roundCount >= maxRoundCount)
            {
                isSkillActivated = false;
                isSkillInProgress = false;
            }
        }
    }
    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        UnityEngine.GameObject effectContainer = new UnityEngine.GameObject("MainEffectObject");
        UnityEngine.Object.Destroy(effectContainer, 4.0f);

        UnityEngine.GameObject furyFXEffect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("SkillEffects/prefab/fury_keeper")) as UnityEngine.GameObject;
        furyFXEffect.transform.SetParent(effectContainer.transform);

        effectContainer.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        effectContainer.transform.localEulerAngles = new UnityEngine.Vector3(0, 270, 0);
		furyFXEffect.transform.localPosition = new UnityEngine.Vector3(0, -0.6f, 0);
		if (player.playerIndex == 1)
		{
			furyFXEffect.transform.localScale = new UnityEngine.Vector3(-1, 1, 1);
		}
    }

    public override IEnumerator PreloadEffect()
    {
        UnityEngine.ResourceRequest effectLoadRequest = UnityEngine.Resources.LoadAsync< UnityEngine.GameObject >("SkillEffects/prefab/fury_keeper");
        yield return effectLoadRequest;
        UnityEngine.GameObject effectObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(effectLoadRequest.asset as UnityEngine.GameObject);
        UnityEngine.Object.Destroy(effectObject);
    }
    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {

    }

    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
        // A running burst blocks reactivation even when there is enough rage.
        if (isSkillInProgress == false && player.rageCount >= CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost)
        {
            return true;
        }
        return false;
    }

    public override void ActivateSkill(BattlePlayer player)
    {
        // Resetting the counter lets each activation run the full maxRoundCount turns.
        roundCount = 0;
        isSkillActivated = true;
        player.ChangeRage(-CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
    }

    public override void DeactivateSkill(BattlePlayer player)
    {
        if (isSkillActivated == true)
        {
            isSkillActivated = false;
            player.ChangeRage(CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
        }
    }
    // for use in cases when we need to make some "approximated" actions, we save parameters that bacome changed by the skill
    public override void PushSkillParameters()
    {
        // Saves the base class's parameters, then this card's round counter. PopSkillParameters
        // restores the same two in the same order.
        base.PushSkillParameters();
        push_roundCount = roundCount;
    }
    public override void PopSkillParameters()
    {
        base.PopSkillParameters();
        roundCount = push_roundCount;
    }
    public override void RestoreStateFromDictionary(IDictionary stateParameters)
    {
        base.RestoreStateFromDictionary(stateParameters);
        // round_count is optional in saved state, and the current roundCount is kept when it is
        // absent. When present, it must be a boxed double.
        if (stateParameters.Contains("round_count") == true)
        {
            roundCount = (int)(double)stateParameters["round_count"];
        }
    }
}

public class SkillActiveThrust : BaseSkill
{
	bool isNeedAddDamage = false;
	/// <summary>
	/// Defaults to 1500 until additional_damage overwrites it.
	/// </summary>
	private float additionalDamage = 1500f;

    public SkillActiveThrust(int skillLevel = 1) : base(1)
    {
	    BaseInit (skillLevel);
    }

    public override void InitSkill()
    {
        skillId = SkillsNames.SkillActiveThrust;
        showCardCondition.Add(ShowingTime.OnStartAttackAnimation);
        skillName = "Sword break";
        skillDescription = "Simple decrease enemy sword durability";
    }

    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary jsonData = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);
        additionalDamage = (float)(double)jsonData["additional_damage"];
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart)
        {
            if (isSkillActivated == true)
            {
                // Turn start turns the activation into pending damage and clears the flag. After
                // this DeactivateSkill no longer refunds.
                isSkillActivated = false;
                isNeedAddDamage = true;
            }
        }
    }
    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        UnityEngine.GameObject lungeFXEffect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("SkillEffects/prefab/Lunge")) as UnityEngine.GameObject;
        // The effect is parented directly to the character animation root, without a timed
        // container.
        lungeFXEffect.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        lungeFXEffect.transform.localEulerAngles = new UnityEngine.Vector3(0, 270, 0);
        lungeFXEffect.transform.localPosition = new UnityEngine.Vector3(0, -0.6f, 0);
        if (player.playerIndex == 1)
        {
            lungeFXEffect.transform.localScale = new UnityEngine.Vector3(-1, 1, 1);
        }
    }

    public override IEnumerator PreloadEffect()
    {
        UnityEngine.ResourceRequest effectLoadRequest = UnityEngine.Resources.LoadAsync<UnityEngine.GameObject>("SkillEffects/prefab/Lunge");
        yield return effectLoadRequest;
        UnityEngine.GameObject effectObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(effectLoadRequest.asset as UnityEngine.GameObject);
        UnityEngine.Object.Destroy(effectObject);
    }
    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {
        if (priorityLevel == 3)
        {
            if (isNeedAddDamage == true)
            {
                // At priority 3 the pending bonus becomes damageChange, rounded to the nearest int
                // (1500.4 gives 1500). Otherwise 0 is written, so no earlier bonus carries over.
                damageChange = UnityEngine.Mathf.RoundToInt(additionalDamage);
                isNeedShowCard = true;
                isNeedAddDamage = false;
            }
            else
            {
                damageChange = 0;
            }
        }
    }

    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
        // Here rage must be at least equal to the cost. With a cost of 30, rage 30 passes and
        // rage 29 fails.
        if (player.rageCount >= CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost)
        {
            return true;
        }
        return false;
    }

    public override void ActivateSkill(BattlePlayer player)
    {
        isSkillActivated = true;
        // Defend zones drop to 1 while the card is active. DeactivateSkill restores 2 along with
        // the refund.
        player.SetDefendZonesCount(1);
        player.ChangeRage(-CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
    }

    public override void DeactivateSkill(BattlePlayer player)
    {
        if (isSkillActivated == true)
        {
            isSkillActivated = false;
            player.SetDefendZonesCount(2);
            player.ChangeRage(CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
        }
    }
}


/// <summary>
/// Holds one EquipmentData for each of the four equipment parts and converts them to and from a
/// twelve-key dictionary of strings.
/// </summary>
public class SkinManager
{
    public EquipmentData armorSkin;
	public EquipmentData helmetSkin;
	public EquipmentData weaponSkin;
	public EquipmentData shieldSkin;

	public SkinManager()
    {
        // By default every part uses ModelType.Man, skin number 0 and color 0. The arguments
        // follow the order of the clone constructor: model type, skin number, part, color.
        armorSkin = new EquipmentData( ModelType.Man, 0, ModelPart.Armor, 0);
        helmetSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Helmet, 0);
        weaponSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Weapon, 0);
        shieldSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Shield, 0);
    }

    public SkinManager(int oldSkinStyle, int gender)
    {
        // gender 1 selects Man. Any other value, including 0 or a negative number, selects Woman.
        armorSkin = new EquipmentData(gender == 1 ? ModelType.Man : ModelType.Woman, 0, ModelPart.Armor, 0);
        helmetSkin = new EquipmentData(gender == 1 ? ModelType.Man : ModelType.Woman, 0, ModelPart.Helmet, 0);
        weaponSkin = new EquipmentData(gender == 1 ? ModelType.Man : ModelType.Woman, 0, ModelPart.Weapon, 0);
        shieldSkin = new EquipmentData(gender == 1 ? ModelType.Man : ModelType.Woman, 0, ModelPart.Shield, 0);
        // Only styles 0 through 13 are carried over, and only to armor, weapon and shield. The
        // helmet keeps color 0. A style of 5 sets those three colors to 5, while 14 or -1 leaves
        // every color at 0.
        if (oldSkinStyle >= 0 && oldSkinStyle < 14)
        {
            armorSkin.skinColor = oldSkinStyle;
            weaponSkin.skinColor = oldSkinStyle;
            shieldSkin.skinColor = oldSkinStyle;
        }
    }

    public SkinManager(IDictionary jsonData)
    {
        // Defaults are set first, so any field the parsing below does not reach keeps a usable
        // value.
        armorSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Armor, 0);
        helmetSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Helmet, 0);
        weaponSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Weapon, 0);
        shieldSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Shield, 0);
        try
        {
            // Each value must be a string holding an integer. A non-string value fails the cast,
            // and a missing key or non-numeric text makes the parse fail. Assignments run in
            // order, so fields parsed before the first failure keep their new values and the rest
            // stay at their defaults. Casting to ModelType accepts any integer.
            armorSkin.modelType = (ModelType)int.Parse((string)jsonData["AT"]);
            armorSkin.skinNumber = int.Parse((string)jsonData["AS"]);
            armorSkin.skinColor = int.Parse((string)jsonData["AC"]);
            helmetSkin.modelType = (ModelType)int.Parse((string)jsonData["HT"]);
            helmetSkin.skinNumber = int.Parse((string)jsonData["HS"]);
            helmetSkin.skinColor = int.Parse((string)jsonData["HC"]);

            weaponSkin.modelType = (ModelType)int.Parse((string)jsonData["WT"]);
            weaponSkin.skinNumber = int.Parse((string)jsonData["WS"]);
            weaponSkin.skinColor = int.Parse((string)jsonData["WC"]);
            shieldSkin.modelType = (ModelType)int.Parse((string)jsonData["ST"]);
            shieldSkin.skinNumber = int.Parse((string)jsonData["SS"]);
            shieldSkin.skinColor = int.Parse((string)jsonData["SC"]);
        }
        catch (System.Exception)
        {
            // Every failure is caught here and only logged, so this constructor always produces an
            // object.
            UnityEngine.Debug.Log("Wrong skin data");
        }
    }

    public SkinManager(SkinManager forClone)
    {
        // Each part gets a new EquipmentData built from the source's values, so later changes to
        // the clone's parts do not reach the source.
        armorSkin = new EquipmentData(forClone.armorSkin.modelType, forClone.armorSkin.skinNumber, ModelPart.Armor, forClone.armorSkin.skinColor);
        helmetSkin = new EquipmentData(forClone.helmetSkin.modelType, forClone.helmetSkin.skinNumber, ModelPart.Helmet, forClone.helmetSkin.skinColor);
        weaponSkin = new EquipmentData(forClone.weaponSkin.modelType, forClone.weaponSkin.skinNumber, ModelPart.Weapon, forClone.weaponSkin.skinColor);
        shieldSkin = new EquipmentData(forClone.shieldSkin.modelType, forClone.shieldSkin.skinNumber, ModelPart.Shield, forClone.shieldSkin.skinColor);
    }

    public string GetJsonSkinData()
    {
        // Each key is a part letter (A armor, H helmet, W weapon, S shield) followed by T for
        // model type, S for skin number or C for color. Every value is written as a string, which
        // matches the string casts in the dictionary constructor, so decoding this output through
        // that constructor restores the same values.
        IDictionary skinParameters = new Dictionary<string, string>();
        skinParameters.Add("AT", ((int)(armorSkin.modelType)).ToString());
        skinParameters.Add("AS", armorSkin.skinNumber.ToString());
        skinParameters.Add("AC", armorSkin.skinColor.ToString());
        skinParameters.Add("HT", ((int)(helmetSkin.modelType)).ToString());
        skinParameters.Add("HS", helmetSkin.skinNumber.ToString());
        skinParameters.Add("HC", helmetSkin.skinColor.ToString());

        skinParameters.Add("WT", ((int)(weaponSkin.modelType)).ToString());
        skinParameters.Add("WS", weaponSkin.skinNumber.ToString());
        skinParameters.Add("WC", weaponSkin.skinColor.ToString());
        skinParameters.Add("ST", ((int)(shieldSkin.modelType)).ToString());
        skinParameters.Add("SS", shieldSkin.skinNumber.ToString());
        skinParameters.Add("SC", shieldSkin.skinColor.ToString());

        return MiniJSON_dortador.jsonEncode(skinParameters);
    }
}


public static class FacebookDelayedLogic
{
	/// <summary>
	/// Static flags shared by every caller. Nothing in this class sets them.
	/// </summary>
	public static bool isNeedLogin = false;
	public static bool isNeedLink = false;
	public static bool isNeedPost = false;

	/// <summary>
	/// The struct's members are static, so their values are shared and no Post instance holds data
	/// of its own.
	/// </summary>
	public struct Post
	{
		public static string ogId = string.Empty;
		public static string str = string.Empty;
	}

    private static string prefsKey = "delayed_fb_logic";


    public static void ParseDelayedLogic()
    {
    }

    public static void SetLink()
    {
        // SetLogin is reached only when LoginManager already reports a login. Otherwise the call
        // does nothing.
        if (LoginManager.isFacebookLogined == true)
        {
            SetLogin();
        }
    }
    public static void SetLogin()
    {
    }

	public static void SetPost(string ogId, string str)
	{
    }
}
