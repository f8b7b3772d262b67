/*
 * Holds one combatant's battle state: health clamped to its maximum, rage, chosen attack and
 * defence zones, item durability and profile data, and builds players from server JSON. Zone
 * choices change through AddDefendZone, AddAttackZone and the Set…ZonesCount methods, which keep
 * each list within its allowed count and redraw the zone buttons through BattleLayer.
 * PrepareCurrentTurn then copies the zones into a TurnContent. Each round, health and rage are
 * reconciled with server values: PrepareCurrentTurn clears isRoundProcessed, ProcessRound sets it,
 * and SetControlHealth reports a statistics event if ProcessRound was skipped, then overwrites
 * health and rage from the turn parameters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattlePlayer 
{
	/// <summary>
	/// Zones chosen for the turn being prepared; each PrepareCurrentTurn call replaces it with a
	/// new TurnContent.
	/// </summary>
	public TurnContent actual_turn;
	/// <summary>
	/// GetCurrentTurn reads the last entry. TurnContent is a struct, so reading an entry yields a
	/// copy, and calling ResetZones on that copy leaves the stored entry unchanged.
	/// </summary>
	public List<TurnContent> turns = new List<TurnContent>();

	public int playerIndex;
	public string alias;
	public int maxHelth;
	/// <summary>
	/// Server-reconciled health. PrepareCurrentTurn adds the turn's "health" parameter to it, and
	/// SetControlHealth may replace it and then copies it into health.
	/// </summary>
	public int controlHealth;
	/// <summary>
	/// Backing value for health. It is public, so writing it directly skips the 0 to maxHelth clamp
	/// that the health setter applies.
	/// </summary>
	public int real_health;
	public int activatedSkillId = -1;
	/// <summary>
	/// Defended zones, oldest first. AddDefendZone keeps no duplicates and at most
	/// availableDefendZones entries.
	/// </summary>
	public List<int> defendZones;
	public int availableDefendZones = 2;
	public List<int> attackZones;
	public int availableAttackZones = 1;
	/// <summary>
	/// Per-zone multipliers for zones 0 to 3, which ClearItemProperties resets to all ones.
	/// GetClone gives the clone these same arrays rather than copies.
	/// </summary>
	public float[] zoneDamageMultiplier = new float[4]{1,1,1,1};
	public float[] zoneDefenceMultiplier = new float[4]{1,1,1,1};
	public float[] zoneRecieveMultiplier = new float[4]{1,1,1,1};
	public bool isTimeOver;
	public int skinIndex;
	public int flagIndex;
	public Color32 flagColor;
	public AvatarData avatarData;
	public int leaderBoardScore;
	public int winCount;
	public int loseCount;
	
	public int leaderBoardScorePerTitle;
	public int winCountPerTitle;
	public int loseCountPerTitle;
	
	public int serverId = -1;
	public int gender;
	public List<BaseSkill> activeSkills;
	public BattleAlgorithms algorithms;
	public SkinManager skins;
	public int experienceLevel;
	/// <summary>
	/// ChangeRage keeps this between 0 and rageLimit. SetControlHealth and the dictionary loader
	/// assign it without that clamp.
	/// </summary>
	public float rageCount;
	public bool isRoundProcessed;
	public const int campaignBotsIndex = 4;
	public const float rageLimit = 120;
	public ClanFlagData clanFlagData;
	public string clanName;
	public int currentShieldDurabilityLevel = 0;
	public int currentSwordDurabilityLevel = 0;
	public int weaponLevel;
	public int shieldLevel;
	public int baseDamageLevel = 1;
	public int skillsDamageChange;
	public int modifiedDamage;
	
	/// <summary>
	/// maxHelth is set before health, so the health setter clamps against the catalog maximum
	/// rather than against the default of 0.
	/// </summary>
	public BattlePlayer(string playerName)
	{
		playerIndex = 0;
		alias = playerName;
		maxHelth = BattleCatalog.maxPlayerHealth;
		health = maxHelth;
		defendZones = new List<int>();
		attackZones = new List<int>();
		skinIndex = 0;
		flagIndex = 0;
		flagColor = Color.white;
		activeSkills = new List<BaseSkill>();
		gender = 1;
		algorithms = new BattleAlgorithms();
		skins = new SkinManager();
		zoneDamageMultiplier = new float[4]{1,1,1,1};
		zoneDefenceMultiplier = new float[4]{1,1,1,1};
		zoneRecieveMultiplier = new float[4]{1,1,1,1};
		rageCount = 0;
		availableDefendZones = 2;
		availableAttackZones = 1;
		currentSwordDurabilityLevel = 0;
		currentShieldDurabilityLevel = 0;
	}

	/// <summary>
	/// Clamps every assignment into 0..maxHelth. Example: with maxHelth 100, setting 130 stores 100
	/// and setting -5 stores 0. Lowering maxHelth later doesn't re-clamp the stored value.
	/// </summary>
	public int health
	{
		get{return real_health;}
		set 
		{
			real_health = value;
			if(real_health > maxHelth)
				real_health = maxHelth;
			if(real_health < 0)
				real_health = 0;
		}
	}

	/// <summary>
	/// True for the listed creature bots, TrainingBot included. People, RandomBot, TournamentBot,
	/// the First/Second/Third bots and Lord return false.
	/// </summary>
	public bool IsMonster()
	{
		if(algorithms.characterAlgorithm == CharacterAlgorithm.AnubisBot ||
			algorithms.characterAlgorithm == CharacterAlgorithm.BullBot || 
			algorithms.characterAlgorithm == CharacterAlgorithm.LichBot || 
			algorithms.characterAlgorithm == CharacterAlgorithm.LizardBot || 
			algorithms.characterAlgorithm == CharacterAlgorithm.OrkBot ||
			algorithms.characterAlgorithm == CharacterAlgorithm.SkeletonBot ||
			algorithms.characterAlgorithm == CharacterAlgorithm.StoneBot ||
			algorithms.characterAlgorithm == CharacterAlgorithm.WoodenBot ||
			algorithms.characterAlgorithm == CharacterAlgorithm.TrainingBot ||
			algorithms.characterAlgorithm == CharacterAlgorithm.EagleBot ||
			algorithms.characterAlgorithm == CharacterAlgorithm.FireBot ||
			algorithms.characterAlgorithm == CharacterAlgorithm.IceBot)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the algorithm's position in this local array, whose order differs from the enum
	/// order. Example: LizardBot is at position 5. Any algorithm not in the array, such as
	/// TrainingBot or People, returns 0, the same as WoodenBot.
	/// </summary>
	public int GetMonsterIndex()
	{
		CharacterAlgorithm[] monsters = new CharacterAlgorithm[]{CharacterAlgorithm.WoodenBot, CharacterAlgorithm.BullBot, CharacterAlgorithm.OrkBot,
			CharacterAlgorithm.SkeletonBot, CharacterAlgorithm.AnubisBot, CharacterAlgorithm.LizardBot, CharacterAlgorithm.StoneBot, CharacterAlgorithm.LichBot,
			CharacterAlgorithm.EagleBot, CharacterAlgorithm.FireBot, CharacterAlgorithm.IceBot};
		int result = 0;
		for(int i = 0; i < monsters.Length; i++)
		{
			if(monsters[i] == algorithms.characterAlgorithm)
			{
				result = i;
				break;
			}
		}
		return result;
	}
	
	public bool IsDefendZoneActive(int zoneIndex)
	{
		for(int i = 0; i < defendZones.Count; i++)
		{
			if(defendZones[i] == zoneIndex)
				return true;
		}
		return false;
	}
	public bool IsAttackZoneActive(int zoneIndex)
	{
		for(int i = 0; i < attackZones.Count; i++)
		{
			if(attackZones[i] == zoneIndex)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// A zone that is already chosen is ignored. When the list is full, the new zone is appended
	/// and the oldest is dropped. Example: with two allowed zones and list [1, 3], adding 0 gives
	/// [3, 0]. The redraw goes through BattleLayer.instance, which must exist unless
	/// isNeedRedrawZone is false.
	/// </summary>
	public void AddDefendZone(int zoneIndex, bool isNeedRedrawZone = true)
	{
		for(int i = 0; i < defendZones.Count; i++)
		{
			if(defendZones[i] == zoneIndex)
				return;
		}
		
		if(defendZones.Count < availableDefendZones)
		{
			defendZones.Add(zoneIndex);
		}
		else
		{
			defendZones.Add(zoneIndex);		
			defendZones.RemoveAt(0);
		}
		if(isNeedRedrawZone)
		{
			BattleLayer.instance.zoneButtonsComponent.ReDrawZones();
		}
	}
	
	/// <summary>
	/// Same rolling rule as AddDefendZone, applied to attack zones under availableAttackZones. With
	/// the default limit of one, each new zone replaces the previous one.
	/// </summary>
	public void AddAttackZone(int zoneIndex, bool isNeedRedrawZone = true)
	{
		for(int i = 0; i < attackZones.Count; i++)
		{
			if(attackZones[i] == zoneIndex)
				return;
		}
		
		if(attackZones.Count < availableAttackZones)
		{
			attackZones.Add(zoneIndex);
		}
		else
		{
			attackZones.Add(zoneIndex);		
			attackZones.RemoveAt(0);
		}
		if(isNeedRedrawZone)
		{
			BattleLayer.instance.zoneButtonsComponent.ReDrawZones();
		}
	}
	
	/// <summary>
	/// Shrinking removes entries from the end, keeping the oldest choices. Growing fills each
	/// missing slot with the lowest zone from 0 to 3 not yet chosen, through AddDefendZone, which
	/// redraws each time. Example: raising the limit from 1 to 2 with list [2] adds zone 0, giving
	/// [2, 0].
	/// </summary>
	public void SetDefendZonesCount(int newValue)
	{
		availableDefendZones = newValue;
		if(defendZones.Count > availableDefendZones)
		{
			defendZones.RemoveRange(availableDefendZones, defendZones.Count - availableDefendZones);
			BattleLayer.instance.zoneButtonsComponent.ReDrawZones();
		}
		else if(defendZones.Count <= availableDefendZones)
		{
			while(defendZones.Count < availableDefendZones)
			{
				for(int i = 0; i < 4; i++)
				{
					bool greatImplementationFlag = false;
					for(int j = 0; j < defendZones.Count; j++)
					{
						if(defendZones[j] == i)
							greatImplementationFlag = true;
					}
					if(!greatImplementationFlag)
					{
						AddDefendZone(i);
						break;
					}
				}
			}
			// The fight button is shown only for the player at index 0, and only on this branch,
			// not after a trim.
			if(playerIndex == 0)
			BattleLayer.MakeFightButtonVisible();
		}
	}
	
	/// <summary>
	/// Works like SetDefendZonesCount, applied to attackZones and availableAttackZones.
	/// </summary>
	public void SetAttackZonesCount(int newValue)
	{
		availableAttackZones = newValue;
		if(attackZones.Count > availableAttackZones)
		{
			attackZones.RemoveRange(availableAttackZones, attackZones.Count - availableAttackZones);
			BattleLayer.instance.zoneButtonsComponent.ReDrawZones();
		}
		else if(attackZones.Count <= availableAttackZones)
		{
			while(attackZones.Count < availableAttackZones)
			{
				for(int i = 0; i < 4; i++)
				{
					bool greatImplementationFlag = false;
					for(int j = 0; j < attackZones.Count; j++)
					{
						if(attackZones[j] == i)
							greatImplementationFlag = true;
					}
					if(!greatImplementationFlag)
					{
						AddAttackZone(i);
						break;
					}
				}
			}
			if(playerIndex == 0)
			BattleLayer.MakeFightButtonVisible();
		}
	}

	/// <summary>
	/// Returns 0 and changes nothing in training battles. A player with no health has rage reset to
	/// 0. Otherwise the change is rounded, added and clamped to 0..rageLimit, the rage bar is
	/// redrawn, and the amount actually applied is returned. Example: 110 plus 15.4 rounds to 15,
	/// reaches 125, clamps to 120 and returns 10.
	/// </summary>
	public int ChangeRage(float changeValue)
	{
		if(Battle.startBattleType == Battle.StartBattleType.TrainingBattle)
			return 0;
		float prevRageCount = rageCount;
		if(health <= 0)
		{
			rageCount = 0;
		}
		else
		{
			rageCount += Mathf.Round(changeValue);
			if(rageCount > rageLimit)
				rageCount = rageLimit;
			else if(rageCount < 0)
				rageCount = 0;
		}
		BattleLayer.UpdateRageBar(playerIndex);
       	return Mathf.RoundToInt(rageCount - prevRageCount);
	}
	
	/// <summary>
	/// Raises the sword or shield durability level and plays a repair effect on that item. The
	/// effect is parented to the item so that local zero places it on the item. It is then moved
	/// under the item's parent, keeping its world placement without following the item, and is
	/// destroyed after 4 seconds. Materials refresh one second later through Timer.
	/// </summary>
	public void ApplyItemRepair(bool isWeapon, int itemDurabilityLevelChange)
	{
		if(isWeapon)
		{
			currentSwordDurabilityLevel += itemDurabilityLevelChange;
			GameObject tempGameObjectEffect = (GameObject)GameObject.Instantiate(Resources.Load("Effects/Prefabs/SwordRepair"));
			tempGameObjectEffect.transform.parent = CharacterAnimation.playersModel[playerIndex].Weapon.transform;
			tempGameObjectEffect.transform.localPosition = Vector3.zero;
			tempGameObjectEffect.transform.localEulerAngles = Vector3.zero;
			Object.Destroy(tempGameObjectEffect, 4);
			tempGameObjectEffect.transform.parent = CharacterAnimation.playersModel[playerIndex].Weapon.transform.parent;
			Timer.Add(1.0f, delegate() {
				CharacterAnimation.UpdatetSwordUpgradeMaterials(playerIndex);
			});
		}
		else
		{
			currentShieldDurabilityLevel += itemDurabilityLevelChange;
			GameObject tempGameObjectEffect = (GameObject)GameObject.Instantiate(Resources.Load("Effects/Prefabs/ShieldRepair"));
			tempGameObjectEffect.transform.parent = CharacterAnimation.playersModel[playerIndex].Shield.transform;
			tempGameObjectEffect.transform.localPosition = Vector3.zero;
			tempGameObjectEffect.transform.localEulerAngles = Vector3.zero;
			Object.Destroy(tempGameObjectEffect, 4);
			tempGameObjectEffect.transform.parent = CharacterAnimation.playersModel[playerIndex].Shield.transform.parent;
			Timer.Add(1.0f, delegate() {
				CharacterAnimation.UpdatetShieldUpgradeMaterials(playerIndex);
			});
		}
	}
	
	/// <summary>
	/// The health setter clamps the result, so overhealing stops at maxHelth. The effect sits on
	/// the character's animator object, 0.01 above its origin, and is destroyed after 3 seconds.
	/// </summary>
	public void ApplyHealEffect(int healValue)
	{
		health += healValue;
		GameObject tempGameObjectEffect = (GameObject)GameObject.Instantiate(Resources.Load("Effects/Prefabs/CharacterHeal"));
		tempGameObjectEffect.transform.parent = CharacterAnimation.charactersAnimator[playerIndex].transform;
		tempGameObjectEffect.transform.localPosition = new Vector3(0, 0.01f, 0);
		tempGameObjectEffect.transform.localEulerAngles = Vector3.zero;
		Object.Destroy(tempGameObjectEffect, 3);
	}
	
	/// <summary>
	/// New arrays are allocated rather than edited in place, so a clone that shares the old arrays
	/// through GetClone keeps its values.
	/// </summary>
	public void ClearItemProperties()
	{
		zoneDamageMultiplier = new float[4]{1,1,1,1};
		zoneDefenceMultiplier = new float[4]{1,1,1,1};
		zoneRecieveMultiplier = new float[4]{1,1,1,1};
	}
	
	/// <summary>
	/// Copies the zone lists into arrays, so later zone edits don't alter this turn. Clears
	/// isRoundProcessed, which SetControlHealth checks. If the "health" turn parameter parses as an
	/// int, it is added to controlHealth of the playersInBattle entry at playerIndex; otherwise
	/// controlHealth stays unchanged.
	/// </summary>
	public void PrepareCurrentTurn()
	{
		actual_turn = new TurnContent();
		actual_turn.defendZones = defendZones.ToArray();
		actual_turn.attackZones = attackZones.ToArray();
		isRoundProcessed = false;
		int tempHealth = 0;
		if(int.TryParse(Battle.currentBattle.GetTurnParameter(playerIndex, playerIndex, "health"), out tempHealth))
		{
			Battle.currentBattle.playersInBattle[playerIndex].controlHealth += tempHealth;
		}
	}

	public void ProcessRound()
	{
		isRoundProcessed = true;
	}

	/// <summary>
	/// If ProcessRound wasn't called after PrepareCurrentTurn, sends a HealthCountError statistics
	/// event and marks the round processed. Then takes "control_health" and "control_rage" when
	/// they parse as ints. health is set from controlHealth through the clamping setter, while rage
	/// is assigned without the rageLimit clamp.
	/// </summary>
	public void SetControlHealth()
	{
		if(!isRoundProcessed)
		{
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.HealthCountError, playerIndex);
			isRoundProcessed = true;
		}
		int tempHealth = 0;
		if(int.TryParse(Battle.currentBattle.GetTurnParameter(playerIndex, playerIndex, "control_health"), out tempHealth))
		{
			this.controlHealth = tempHealth;
		}
		health = controlHealth;
		int tempRage = 0;
		if(int.TryParse(Battle.currentBattle.GetTurnParameter(playerIndex, playerIndex, "control_rage"), out tempRage))
		{
			this.rageCount = tempRage;
		}
	}
	
	/// <summary>
	/// Returns a copy of the last turn. turns must not be empty, or the index becomes -1 and List
	/// throws.
	/// </summary>
	public TurnContent GetCurrentTurn()
	{
		return turns[turns.Count - 1];
	}

	/// <summary>
	/// Builds a fresh player from the original's alias and copies selected fields. Health and
	/// controlHealth start at maxHelth, not at the original's current values. Skills are recreated
	/// with cardLevel + 1, skins are new defaults, and the zone lists start empty. The multiplier
	/// arrays are shared by reference until ClearItemProperties replaces them on one side.
	/// </summary>
	public static BattlePlayer GetClone(BattlePlayer originalObject)
	{
		BattlePlayer clone = new BattlePlayer(originalObject.alias);
		clone.maxHelth = originalObject.maxHelth;
		clone.health = clone.maxHelth;
		clone.controlHealth = clone.maxHelth;
		clone.flagIndex = originalObject.flagIndex;
		clone.flagColor = originalObject.flagColor;
		for(int i = 0; i < originalObject.activeSkills.Count; i++)
		{
			clone.activeSkills.Add(BaseSkill.CreateSkill(originalObject.activeSkills[i].skillId, originalObject.activeSkills[i].cardLevel + 1));
		}
		clone.skins = new SkinManager();
		clone.zoneDamageMultiplier = originalObject.zoneDamageMultiplier;
		clone.zoneDefenceMultiplier = originalObject.zoneDefenceMultiplier;
		clone.zoneRecieveMultiplier = originalObject.zoneRecieveMultiplier;
		clone.algorithms.characterAlgorithm = originalObject.algorithms.characterAlgorithm;
		clone.gender = originalObject.gender;
		clone.rageCount = originalObject.rageCount;
		clone.availableDefendZones = originalObject.availableDefendZones;
		clone.availableAttackZones = originalObject.availableAttackZones;
		clone.currentSwordDurabilityLevel = originalObject.currentSwordDurabilityLevel;
		clone.currentShieldDurabilityLevel = originalObject.currentShieldDurabilityLevel;
		return clone;
	}

	public static BattlePlayer GetPlayerFromJson(string initData)
	{
		// Expects the JSON text to decode to a top-level object, which is cast to IDictionary.
		return GetPlayerFromDictionary((IDictionary)MiniJSON_dortador.jsonDecode(initData));
	}

	/// <summary>
	/// Reads PlayerName, PlayerHealth, Flag, Skills and ExtendedSkin without a Contains check; all
	/// other keys are optional. Values stored as strings go through int.Parse. Color components,
	/// skill fields, RageCount and all additional_change values are JSON numbers cast through
	/// double.
	/// </summary>
	public static BattlePlayer GetPlayerFromDictionary(IDictionary dictResponse)
	{
		BattlePlayer player = new BattlePlayer((string)dictResponse["PlayerName"]);
		player.maxHelth = int.Parse((string)dictResponse["PlayerHealth"]);
		player.health = player.maxHelth;
		player.controlHealth = player.maxHelth;
		player.currentSwordDurabilityLevel = 0;
		player.currentShieldDurabilityLevel = 0;
		if(dictResponse.Contains("AvatarData"))
			player.avatarData = new AvatarData((IDictionary)dictResponse["AvatarData"]);
		player.flagIndex = int.Parse((string)dictResponse["Flag"]);
		if(dictResponse.Contains("FlagColor"))
		{
			IList colorList = (IList)dictResponse["FlagColor"];
			// Uses only the first three list items; alpha is fixed at 255.
			player.flagColor = new Color32((byte)(double)colorList[0], (byte)(double)colorList[1], (byte)(double)colorList[2], 255);
		}
		else
		{
			player.flagColor = Color.white;
		}
		IList skillsList = (IList)dictResponse["Skills"];
		for(int i = 0; i < skillsList.Count; i++)
		{
			IDictionary skillData = (IDictionary)skillsList[i];
			int skillLevel = (int)(double)skillData["skill_level"];
			// Only levels 1 to 32 create a skill. Other entries are skipped, so activeSkills can
			// be shorter than the Skills list.
			if(skillLevel > 0 && skillLevel < 33)
				player.activeSkills.Add(BaseSkill.CreateSkill((BaseSkill.SkillsNames)(int)(double)skillData["skill_id"], skillLevel));
		}
		player.skins = new SkinManager((IDictionary)dictResponse["ExtendedSkin"]);
		if(dictResponse.Contains("CharacterAlgorithm"))
			player.algorithms.characterAlgorithm = (CharacterAlgorithm)int.Parse((string)dictResponse["CharacterAlgorithm"]);
		if(dictResponse.Contains("ExperienceLevel"))
			player.experienceLevel = int.Parse((string)dictResponse["ExperienceLevel"]);
		else
			player.experienceLevel = 0;
		if(dictResponse.Contains("RageCount"))
			player.rageCount = (float)(double)dictResponse["RageCount"];
		if(dictResponse.Contains("LeaderBoardScore"))
			player.leaderBoardScore = int.Parse((string)dictResponse["LeaderBoardScore"]);
		if(dictResponse.Contains("WinCount"))
			player.winCount = int.Parse((string)dictResponse["WinCount"]);
		if(dictResponse.Contains("LoseCount"))
			player.loseCount = int.Parse((string)dictResponse["LoseCount"]);
		if(dictResponse.Contains("LeaderBoardScorePerTitle"))
			player.leaderBoardScorePerTitle = int.Parse((string)dictResponse["LeaderBoardScorePerTitle"]);
		if(dictResponse.Contains("WinCountPerTitle"))
			player.winCountPerTitle = int.Parse((string)dictResponse["WinCountPerTitle"]);
		if(dictResponse.Contains("LoseCountPerTitle"))
			player.loseCountPerTitle = int.Parse((string)dictResponse["LoseCountPerTitle"]);
		if(dictResponse.Contains("ServerId"))
			player.serverId = int.Parse((string)dictResponse["ServerId"]);
		// Gender follows the armor skin's model type, 0 for Woman and 1 otherwise, so the skins
		// must be set first.
		if(player.skins.armorSkin.modelType == ModelType.Woman)
			player.gender = 0;
		else
			player.gender = 1;
		// Applied after the base fields and skills, so these values override RageCount and the
		// full health set earlier. health passes through the clamp, but controlHealth takes the
		// raw number.
		if(dictResponse.Contains("additional_change"))
		{
			IDictionary additionalChange = (IDictionary)dictResponse["additional_change"];
			if(additionalChange.Contains("rage_count"))
				player.rageCount = (float)(double)additionalChange["rage_count"];
			if(additionalChange.Contains("health"))
			{
				player.health = (int)(double)additionalChange["health"];
				player.controlHealth = (int)(double)additionalChange["health"];
			}
			if(additionalChange.Contains("weapon_durability"))
				player.currentSwordDurabilityLevel = (int)(double)additionalChange["weapon_durability"];
			if(additionalChange.Contains("shield_durability"))
				player.currentShieldDurabilityLevel = (int)(double)additionalChange["shield_durability"];
			if(additionalChange.Contains("skills"))
			{
				IList skillStates = (IList)additionalChange["skills"];
				for(int i = 0; i < skillStates.Count; i++)
				{
					// States are matched to activeSkills by position, that is, to skills in the
					// order they were added above.
					player.activeSkills[i].RestoreStateFromDictionary((IDictionary)skillStates[i]);
				}
			}
		}
		if(dictResponse.Contains("clan_flag_data"))
		{
			player.clanFlagData = new ClanFlagData((IDictionary)dictResponse["clan_flag_data"]);
			// clan_name is read only when clan_flag_data is present.
			player.clanName = (string)dictResponse["clan_name"];
		}
		return player;
	}
	
	/// <summary>
	/// Value type: copies share the same zone arrays.
	/// </summary>
	public struct TurnContent
	{
		public int[] attackZones;
		public int[] defendZones;
		
		public bool IsAttack(int _zone)
		{
			for(int i = 0; i < attackZones.Length; i++)
			{
				if(attackZones[i] == _zone)
					return true;
			}
			
			return false;
		}
		
		public bool IsDefend(int _zone)
		{
			// -1 always counts as defended, whatever defendZones holds.
			if(_zone == -1)
				return true;
			
			for(int i = 0; i < defendZones.Length; i++)
			{
				if(defendZones[i] == _zone)
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Sets both choices to the single value -1, so IsAttack(-1) and IsDefend(-1) both return
		/// true afterwards.
		/// </summary>
		public void ResetZones()
		{
			attackZones = new int[1]{ -1};
			defendZones = new int[1]{ -1};
		}
		
		/// <summary>
		/// Prints only the first entry of each array, so both arrays must be non-empty.
		/// </summary>
		public void Log()
		{
			Debug.Log("attack: "+attackZones[0]+";   defend: "+defendZones[0]);
		}
	}
	
	public class BattleAlgorithms
	{
		public CharacterAlgorithm characterAlgorithm;
		
		public BattleAlgorithms()
		{
			characterAlgorithm = CharacterAlgorithm.People;
		}
	}
	
	/// <summary>
	/// Members take consecutive values from 0 in declaration order. The loader casts a parsed
	/// integer to this type, so inserting or reordering members changes how stored numbers are
	/// read.
	/// </summary>
	public enum CharacterAlgorithm
	{
		People = 0,
		
		RandomBot,
		TournamentBot,
		TrainingBot,
		
		WoodenBot,
		BullBot,
		OrkBot,
		SkeletonBot,
		AnubisBot,
		
		FirstRandomBot,
		FirstLoserBot,
		SecondLoserBot,
		ThirdLoserBot,
		
		LizardBot,
		StoneBot,
		LichBot,
		Lord,
		
		EagleBot,
		
		FireBot,
		IceBot,
	}
}
