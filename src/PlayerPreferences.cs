/// <summary>
/// The player's settings as the older sprite menus read them. What the player data or the game
/// preferences already keep is read and written there; the rest belongs to those menus alone.
/// </summary>
public class PlayerPreferences
{
	/// <summary>
	/// avatarId through skillsUnlockStatus are kept in this object only; every property below reads
	/// and writes PlayerData.preferences or GamePreferences.gamePreferences on each call, so a
	/// change made through it shows up at once wherever those objects are read.
	/// </summary>
	public int avatarId;
	public int isFBLoginUsed;
	public int startScheme;
	public bool isCardsGuideComplete;
	/// <summary>
	/// Sized from MapMenu.stageNames when this object is built, giving one slot per stage name; a
	/// later change to that array's length does not resize it.
	/// </summary>
	public int[] stageProgress = new int[MapMenu.stageNames.Length];
	/// <summary>
	/// One slot per skill below SkillsCount, indexed by casting a SkillsNames value to int.
	/// </summary>
	public int[] skillsUnlockStatus = new int[(int)BaseSkill.SkillsNames.SkillsCount];

	/// <summary>
	/// Nothing is cached here: each get and set goes straight to PlayerData.preferences, so it must
	/// already exist when any of these properties is used.
	/// </summary>
	public string playerName
	{
		get { return PlayerData.preferences.playerName; }
		set { PlayerData.preferences.playerName = value; }
	}

	public int skinId
	{
		get { return PlayerData.preferences.skinId; }
		set { PlayerData.preferences.skinId = value; }
	}

	public int flagId
	{
		get { return PlayerData.preferences.flagId; }
		set { PlayerData.preferences.flagId = value; }
	}

	public int isMale
	{
		get { return PlayerData.preferences.isMale; }
		set { PlayerData.preferences.isMale = value; }
	}

	public int goldCount
	{
		get { return PlayerData.preferences.goldCount; }
		set { PlayerData.preferences.goldCount = value; }
	}

	public int countWins
	{
		get { return PlayerData.preferences.countWins; }
		set { PlayerData.preferences.countWins = value; }
	}

	public int availableLives
	{
		get { return PlayerData.preferences.availableLives; }
		set { PlayerData.preferences.availableLives = value; }
	}

	public int[] activeSkills
	{
		get { return PlayerData.preferences.activeSkills; }
		set { PlayerData.preferences.activeSkills = value; }
	}

	public int isPlayerInvited
	{
		get { return PlayerData.preferences.isPlayerInvited; }
		set { PlayerData.preferences.isPlayerInvited = value; }
	}

	/// <summary>
	/// Backed by tournamentWins; the property name differs from the field it maps to.
	/// </summary>
	public int tournament_wins
	{
		get { return PlayerData.preferences.tournamentWins; }
		set { PlayerData.preferences.tournamentWins = value; }
	}

	/// <summary>
	/// Upgrade levels live in the durability fields: weaponUpgradeLevel maps to
	/// weaponDurabilityLevel, and shieldUpgradeLevel to shieldDurabilityLevel.
	/// </summary>
	public int weaponUpgradeLevel
	{
		get { return PlayerData.preferences.weaponDurabilityLevel; }
		set { PlayerData.preferences.weaponDurabilityLevel = value; }
	}

	public int shieldUpgradeLevel
	{
		get { return PlayerData.preferences.shieldDurabilityLevel; }
		set { PlayerData.preferences.shieldDurabilityLevel = value; }
	}

	/// <summary>
	/// These four map to GamePreferences.gamePreferences rather than the player data; setting them
	/// here does not call GamePreferences.SavePreferences, unlike the switches in SettingsLayer.
	/// </summary>
	public bool isSoundEnable
	{
		get { return GamePreferences.gamePreferences.isSoundEnable; }
		set { GamePreferences.gamePreferences.isSoundEnable = value; }
	}

	public bool isMusicEnable
	{
		get { return GamePreferences.gamePreferences.isMusicEnable; }
		set { GamePreferences.gamePreferences.isMusicEnable = value; }
	}

	public bool isFBAccountLinked
	{
		get { return GamePreferences.gamePreferences.isFBAccountLinked; }
		set { GamePreferences.gamePreferences.isFBAccountLinked = value; }
	}

	public bool isQuestionaryShowed
	{
		get { return GamePreferences.gamePreferences.isQuestionaryShowed; }
		set { GamePreferences.gamePreferences.isQuestionaryShowed = value; }
	}
}
