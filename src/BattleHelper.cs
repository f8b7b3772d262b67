/// <summary>
/// Two enums whose values count from zero in declaration order, so WOOD_SCENE is 0 and
/// RANDOM_BOT_BATTLE is 0.
/// </summary>
public enum BattleLocations
{
	WOOD_SCENE,
	BULL_SCENE,
	ORC_SCENE,
	BONE_SCENE,
	EGYPT_SCENE,
	SWAMP_SCENE,
	STONE_SCENE,
	LICH_SCENE,
	EAGLE_SCENE,

}

public enum BattleType
{
	RANDOM_BOT_BATTLE,
	RANDOM_PEOPLE_BATTLE,
	MONSTER_BATTLE,
	TOURNAMENT_BATTLE,
	LORD_BATTLE ,
	CHAT_PEOPLE_BATTLE,
	FRIEND_BATTLE,

	/// <summary>
	/// Explicit 9 skips 7 and 8, so CLAN_BATTLE is 10 and CLAN_GUARDIAN_BATTLE is 11.
	/// </summary>
	GUARDIAN_BATTLE = 9,
	CLAN_BATTLE,
	CLAN_GUARDIAN_BATTLE,
}
