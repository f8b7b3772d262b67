/*
 * Defines the card base that every skill shares: an id, show and drop timings, activation flags
 * and virtual hooks that take both BattlePlayers and that subclasses override. The constructor
 * creates the timing lists and then calls InitSkill, so an override can set the id and fill those
 * lists. Subclasses then call BaseInit, which reads their level's JSON from CardsCatalog and
 * passes it to UnpackCardParameters. During play, CheckSkillConditions and the activation methods
 * change the flags, IsNeedShowAppliedCard and IsNeedDropAppliedCard read them at each showing
 * moment, and Push/Pop keep one snapshot of them. Static helpers map ids to localization keys,
 * card categories, a cost and concrete skill objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Random = UnityEngine.Random;



public class BaseSkill
{
	/// <summary>
	/// The order fixes the integer values used by GetSkillId, the int overloads and the
	/// CardsCatalog index. BaseSkill is 0 and SkillsCount is last, so inserting a name shifts every
	/// later id.
	/// </summary>
	public enum SkillsNames
	{
		BaseSkill,
		SkillDamage,
		SkillArmor,
		SkillShieldBrake,
		SkillHealthRepair,
		SkillGold,
		SkillCombo,
		SkillSwordBrake,
		SkillVampiric,
		SkillRage,
		SkillDamageOverShield,
		SkillDurableSword,
		SkillDurableShield,
		SkillActiveHeal,
		SkillActiveThrust,
		SkillActiveFeint,
		SkillActiveContusion,
		SkillActiveDoubleShield,
		SkillActiveBurnRage,
		SkillActiveRageBurst,
		SkillActiveBrakeDefence,
		SkillActiveFinalHit,
		SkillCounterstroke,
		SkillBash,
		SkillOldWounds,
		SkillBesideDefend,
		SkillCriticalHit,
		SkillHealth,
		SkillJuggernaut,
		SkillRushStrike,
		SkillShield,
		SkillShieldRepair,
		SkillSwordRepair,
		SkillsCount


	}

	/// <summary>
	/// Moments that IsNeedShowAppliedCard and IsNeedDropAppliedCard compare against a card's
	/// condition lists.
	/// </summary>
	public enum ShowingTime
	{
		OnHit,
		OnHitBlock,
		OnDamaging,
		OnBlocking,
		OnTurnStart,
		OnTurnEnd,
		OnStartAttackAnimation,
		OnStartDefendAnimation
	}

	/// <summary>
	/// Phases passed to CheckSkillConditions. The hit phases are split by player, and subclasses
	/// match them against player.playerIndex.
	/// </summary>
	public enum ContitionTime
	{
		IndependedTime,
		OnProcessTurnStart,
		OnProcessTurnEnd,
		OnProcessFirstPlayerHit,
		OnProcessSecondPlayerHit,
		OnProcessFirstPlyerBlockingDamage,
		OnProcessSecondPlyerBlockingDamage,
	}
	
	public enum CardType
	{
		Attack,
		Defence,
		Econimic
	}
	
	
	/// <summary>
	/// Its integer value indexes CardsCatalog.cards, so InitSkill must set it before BaseInit reads
	/// the catalogue.
	/// </summary>
	public SkillsNames skillId;
	/// <summary>
	/// Zero-based index into the catalogue entry's levels: level 1 is stored as 0.
	/// </summary>
	public int cardLevel;
	
	public string skillName;
	public string skillDescription;
	
	public int healthChange;
	public int damageChange;
	public int armorDefenceChange;
	public int shieldDefenceChange;
	public int goldChange;
	public int shieldBreakChange;
	
	public int weaponDurabilityStatesChange;
	public int shieldDurabilityStatesChange;

	/// <summary>
	/// Filled by InitSkill overrides; an empty list means the card is never shown or dropped.
	/// </summary>
	public List<ShowingTime> showCardCondition;
	public List<ShowingTime> dropCardCondition;

	/// <summary>
	/// A subclass sets this when its effect lands, and IsNeedShowAppliedCard clears it, so each
	/// landing gives one showing.
	/// </summary>
	public bool isNeedShowCard;
	public bool isSkillActive;
	public bool isSkillActivated;
	public bool isSkillInProgress;

	public GameObject preloadedAsset;

	/// <summary>
	/// The default argument gives level 1, which is index 0. The lists must exist before InitSkill
	/// runs because overrides add to them. The override runs here, before any subclass constructor
	/// body.
	/// </summary>
	public BaseSkill(int skillLevel = 1)
	{
		cardLevel = skillLevel - 1;

		showCardCondition = new List<ShowingTime>();
		dropCardCondition = new List<ShowingTime>();

		skillId = SkillsNames.BaseSkill;
		isNeedShowCard = false;

		
		InitSkill();
	}

	public static int FIRST_SKILL_INDEX = 0;
	public static int SKILLS_COUNT = 12;

	public static int[] countWinsToUnlock = new int[13];

	/// <summary>
	/// Subclass constructors call this after base construction. A card that still has the BaseSkill
	/// id returns early and keeps the constructor's cardLevel. Otherwise level 3, for example,
	/// becomes index 2 and that level's jsonParam is unpacked; a level outside the catalogue's
	/// range throws on the levels lookup.
	/// </summary>
	public void BaseInit (int skillLevel = 1)
	{
		if (skillId == SkillsNames.BaseSkill)
		{
			return;
		}
		else
		{
			cardLevel = skillLevel - 1;

			UnpackCardParameters(CardsCatalog.cards[GetSkillId()].levels[cardLevel].jsonParam);
		}
	}

	/// <summary>
	/// Receives the level's JSON string; the default implementation ignores it.
	/// </summary>
	public virtual void UnpackCardParameters(string jsonParameters)
	{

	}

	public virtual void InitSkill()
	{
		
	}

	public virtual void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{

	}

	public virtual void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		
	}

	public virtual bool IsSkillCanBeActivated(BattlePlayer player)
	{
		return false;
	}

	/// <summary>
	/// By default, "activated" means an effect is still running, not merely that the card was paid
	/// for.
	/// </summary>
	public virtual bool IsSkillNowActivated(BattlePlayer player)
	{
		return isSkillInProgress;
	}

	public virtual void ActivateSkill(BattlePlayer player)
	{

	}

	public virtual void DeactivateSkill(BattlePlayer player)
	{

	}

	public virtual void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
	{

	}


	public virtual void ResetSkill()
	{
	}

	/// <summary>
	/// Each key is optional, and a missing key leaves its field unchanged. Present values must be
	/// boxed bools, or the cast throws.
	/// </summary>
	public virtual void RestoreStateFromDictionary(IDictionary stateParameters)
	{
		if (stateParameters.Contains("is_skill_activated"))
		{
			isSkillActivated = (bool)stateParameters["is_skill_activated"];
		}

		if (stateParameters.Contains("is_skill_in_progress"))
		{
			isSkillInProgress = (bool)stateParameters["is_skill_in_progress"];
		}
	}

	/// <summary>
	/// Holds a single snapshot, not a stack: a second Push before Pop overwrites the first.
	/// </summary>
	private bool[] pushStack = new bool[4];
	/// <summary>
	/// Subclass overrides call this first and then save their own fields; their Pop must mirror
	/// that order.
	/// </summary>
	public virtual void PushSkillParameters()
	{
		pushStack[0] = isNeedShowCard;
		pushStack[1] = isSkillActive;
		pushStack[2] = isSkillActivated;
		pushStack[3] = isSkillInProgress;
	}

	public virtual void PopSkillParameters()
	{
		isNeedShowCard = pushStack[0];
		isSkillActive = pushStack[1];
		isSkillActivated = pushStack[2];
		isSkillInProgress = pushStack[3];
	}

	public virtual IEnumerator PreloadEffect()
	{
		yield return null;
	}


	/// <summary>
	/// Returns true at most once per request. On the first matching moment it plays the effect and
	/// clears isNeedShowCard, so later moments return false until a subclass sets the flag again.
	/// </summary>
	public bool IsNeedShowAppliedCard(ShowingTime currentShowingMoment, BattlePlayer player, BattlePlayer enemy)
	{
		if (isNeedShowCard)
		{
			for (int i = 0; i < showCardCondition.Count; i++)
			{
				if (currentShowingMoment == showCardCondition[i])
				{
					OnShowingSkillEffect(player, enemy);
					isNeedShowCard = false;
					return true;
				}
			}

			return false;

		}
		else
		{
			return false;
		}
	}
    /// <summary>
    /// Only an activated card can be dropped. A matching moment returns true without changing any
    /// state.
    /// </summary>
    public bool IsNeedDropAppliedCard(ShowingTime currentShowingMoment)
    {
        if (isSkillActivated)
        {
            for (int i = 0; i < dropCardCondition.Count; i++)
            {
                if (currentShowingMoment == dropCardCondition[i])
                {
                    return true;
                }
            }
        }
        return false;
    }

	
	public int GetSkillId()
	{
		return (int)skillId;
	}
	/////////////////////static utilities methods
	public static string GetSkillName (int skillIdentificator)
	{
		// 1 + id - 1 equals id, so the integer converts straight to the enum value with the same
		// number; for example, 18 gives SkillActiveBurnRage.
		return GetSkillName ((SkillsNames)(1 + skillIdentificator - 1));
	}

	public static string GetSkillDescription (int skillIdentificator)
	{
		return GetSkillDescription ((SkillsNames)(1 + skillIdentificator - 1));
	}

	public static string GetSkillLevelDescription (int skillIdentificator, int level)
	{
		SkillsNames skillEnum = (SkillsNames)(1 + skillIdentificator - 1);

		// The key is the skill key followed by "Level" and the number; for example, level 2 of
		// SkillActiveFeint gives SkillActiveFeintLevel2.
		string thisStringKey = StringKeyBy (skillEnum) + "Level"  + (level);
		return Localizations.GetString (thisStringKey, 0, true);
	}


	public static string GetSkillName (SkillsNames skillName)
	{
		return Localizations.GetString (StringKeyBy (skillName), 0, true);
	}

	public static string GetSkillDescription (SkillsNames skillName)
	{
		return Localizations.GetString (StringKeyBy (skillName) + "Description", 0, true);
	}


	/// <summary>
	/// Only the nine active skills have their own entry; every other name falls back to the
	/// SkillActiveHeal key.
	/// </summary>
	public static string StringKeyBy (SkillsNames skillName)
	{
		LocalizationEnum localizationEnum = LocalizationEnum.SkillActiveHeal;
		switch (skillName) {

		case SkillsNames.SkillActiveFinalHit:
			localizationEnum = LocalizationEnum.SkillActiveFinalHit;
			break; 
		case SkillsNames.SkillActiveThrust:
			localizationEnum = LocalizationEnum.SkillActiveThrust;
			break; 
		case SkillsNames.SkillActiveFeint:
			localizationEnum = LocalizationEnum.SkillActiveFeint;
			break; 
		case SkillsNames.SkillActiveContusion:
			localizationEnum = LocalizationEnum.SkillActiveContusion;
			break; 
		case SkillsNames.SkillActiveDoubleShield:
			localizationEnum = LocalizationEnum.SkillActiveDoubleShield;
			break; 
		case SkillsNames.SkillActiveBurnRage:
			localizationEnum = LocalizationEnum.SkillActiveBurnRage;
			break; 
		case SkillsNames.SkillActiveRageBurst:
			localizationEnum = LocalizationEnum.SkillActiveRageBurst;
			break; 
		case SkillsNames.SkillActiveBrakeDefence:
			localizationEnum = LocalizationEnum.SkillActiveBrakeDefence;
			break; 
		case SkillsNames.SkillActiveHeal:
			localizationEnum = LocalizationEnum.SkillActiveHeal;
			break; 
		}

		return localizationEnum.ToString ();
	}


    /// <summary>
    /// Returns 20000 for every skill; the argument is not read.
    /// </summary>
    public static int GetSkillCost(SkillsNames skillName)
	{
		int result = 20000;

		return result;
	}



	/// <summary>
	/// All active skills count as Econimic, along with SkillGold. Names that are not listed,
	/// including every name after SkillActiveFinalHit, default to Attack.
	/// </summary>
	public static CardType GetCardType(SkillsNames skill)
	{
		CardType cardType;
		
		switch (skill)
		{
			case SkillsNames.SkillDamage:
			case SkillsNames.SkillShieldBrake:
			case SkillsNames.SkillCombo:
			case SkillsNames.SkillSwordBrake:
			case SkillsNames.SkillRage:
			case SkillsNames.SkillDamageOverShield:
				cardType = CardType.Attack;
				break;
			case SkillsNames.SkillArmor:
			case SkillsNames.SkillHealthRepair:
			case SkillsNames.SkillVampiric:
			case SkillsNames.SkillDurableSword:
			case SkillsNames.SkillDurableShield:
				cardType = CardType.Defence;
				break;
			case SkillsNames.SkillGold:
			case SkillsNames.SkillActiveHeal:
			case SkillsNames.SkillActiveThrust:
			case SkillsNames.SkillActiveFeint:
			case SkillsNames.SkillActiveContusion:
			case SkillsNames.SkillActiveDoubleShield:
			case SkillsNames.SkillActiveBurnRage:
			case SkillsNames.SkillActiveRageBurst:
			case SkillsNames.SkillActiveBrakeDefence:
			case SkillsNames.SkillActiveFinalHit:
				cardType = CardType.Econimic;
				break;
			default:
				cardType = CardType.Attack;
				break;
		}
		
		
		return cardType;
	}




	/// <summary>
	/// Nine active names get their own subclass. Any other name yields a plain BaseSkill, which
	/// loads no catalogue parameters.
	/// </summary>
	public static BaseSkill CreateSkill(SkillsNames newSkillName, int skillLevel = 1)
	{
		if (newSkillName == SkillsNames.SkillActiveFinalHit)
			return new SkillActiveFinalHit (skillLevel);
		else if (newSkillName == SkillsNames.SkillActiveThrust)
			return new SkillActiveThrust (skillLevel);
		else if (newSkillName == SkillsNames.SkillActiveFeint)
			return new SkillActiveFeint (skillLevel);
		else if (newSkillName == SkillsNames.SkillActiveContusion)
			return new SkillActiveContusion (skillLevel);
		else if (newSkillName == SkillsNames.SkillActiveDoubleShield)
			return new SkillActiveDoubleShield (skillLevel);
		else if (newSkillName == SkillsNames.SkillActiveBurnRage)
			return new SkillActiveBurnRage (skillLevel);
		else if (newSkillName == SkillsNames.SkillActiveRageBurst)
			return new SkillActiveRageBurst (skillLevel);
		else if (newSkillName == SkillsNames.SkillActiveBrakeDefence)
			return new SkillActiveBrakeDefence (skillLevel);
		else if (newSkillName == SkillsNames.SkillActiveHeal)
			return new SkillActiveHeal (skillLevel);

		return new BaseSkill (skillLevel);
	}
}
