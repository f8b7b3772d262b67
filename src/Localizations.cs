using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds every interface text twice, once in Russian and once in English, each with a size factor,
/// and returns the one for the active language. InitializeStrings must run first: it reads the
/// system language and fills two LocalizibleString tables by appending entries in a fixed order.
/// Callers then pass a StringsEnum member to GetString or GetSizeString, and its integer value is
/// used directly as the position in the chosen table. The order of Add calls and the order of enum
/// members must therefore stay in step. Any language other than Russian is served from the English
/// table.
/// </summary>
public class Localizations
{
	/// <summary>
	/// Language used by every lookup. Only Russian is tested for; every other value reads the
	/// English table. It is public static, so it can be reassigned after InitializeStrings to
	/// switch language at run time, since both tables stay loaded.
	/// </summary>
	public static BaseFunctions.SystemLanguages currentLanguage;
	
	/// <summary>
	/// Two parallel lists addressed by the same index: entry i of localizeStrings is the text and
	/// entry i of sizeMultiplier is its factor.
	/// </summary>
	public class LocalizibleString
	{
		public System.Collections.Generic.List<string> localizeStrings;
		public System.Collections.Generic.List<float> sizeMultiplier;
		/// <summary>
		/// Both lists start empty, so any lookup before the first Add throws
		/// ArgumentOutOfRangeException from the List indexer.
		/// </summary>
		public LocalizibleString()
		{
			localizeStrings = new System.Collections.Generic.List<string>();
			sizeMultiplier = new System.Collections.Generic.List<float>();
		}
		/// <summary>
		/// Appends to both lists in one step, which keeps them the same length as long as entries
		/// go in only through Add. A text and its factor therefore share an index. The factor
		/// defaults to 1 when omitted.
		/// </summary>
		public void Add(string newValue, float size = 1.0f)
		{
			localizeStrings.Add(newValue);
			sizeMultiplier.Add(size);
		}
		/// <summary>
		/// Read-only indexer that returns the text at a position; an index outside 0 to Count minus
		/// 1 throws rather than returning a fallback.
		/// </summary>
		public string this[int index]
		{
			get
			{
				return localizeStrings[index];
			}
		}
		/// <summary>
		/// Returns the factor stored beside the text at the same index, with the same out-of-range
		/// behaviour as the indexer.
		/// </summary>
		public float getSize(int index)
		{
			return sizeMultiplier[index];
		}
	}
	
	
	/// <summary>
	/// Russian and English tables; each must receive exactly one entry per StringsEnum member, in
	/// enum order, for GetString to return the matching text.
	/// </summary>
	public static LocalizibleString russianStrings = new LocalizibleString();
	public static LocalizibleString englishStrings = new LocalizibleString();
	
	/// <summary>
	/// Reads the system language, then appends 112 entries to each table, one Russian and one
	/// English per StringsEnum value from WaitRival (0) to QuestionaryAnswer3 (111). The tables are
	/// only ever appended to, so a second call adds a second copy after the first; lookups still
	/// hit the first copy because indices start at zero.
	/// </summary>
	public static void InitializeStrings()
	{
		// The language is fixed here once; a later change of the device language is not seen until
		// currentLanguage is set again.
		currentLanguage = BaseFunctions.GetSystemLanguage();
		
		// Each Russian Add is followed by its English twin, so both tables grow in step. This
		// first pair lands at index 0, the next at 1, and so on, which is what ties a pair to its
		// StringsEnum value.
		russianStrings.Add("Ожидание соперника", 1f);
		englishStrings.Add("Waiting for an opponent", 1f);
		
		russianStrings.Add("Улучшить", 1f);
		englishStrings.Add("Upgrade", 1f);
		
		russianStrings.Add("Восстановить", 1f);
		englishStrings.Add("Restore", 1f);
		
		russianStrings.Add("Урон", 1f);
		englishStrings.Add("Damage", 1f);
		
		russianStrings.Add("Защита", 1f);
		englishStrings.Add("Defence", 1f);
		
		russianStrings.Add("Победитель", 1f);
		englishStrings.Add("Winner", 1f);
		
		russianStrings.Add("Победа", 1f);
		englishStrings.Add("Victory", 1f);
		
		russianStrings.Add("Хотите выйти?", 1f);
		englishStrings.Add("Do you really want to quit?", 1f);
		
		// Only the Russian text here gets a factor below 1: GetSizeString(StringsEnum.Lose), index
		// 8, returns 0.75 when currentLanguage is Russian and 1 otherwise.
		russianStrings.Add("Вам будет засчитано поражение!", 0.75f);
		englishStrings.Add("You will be forfeited!", 1f);
		
		// Texts may carry line breaks and Unity rich-text color tags; they are stored as written
		// and GetString returns them unchanged.
		russianStrings.Add("Выбери\n<color=#259800>2</color> зоны защиты\n<color=#259800>1</color> зону атаки", 1f);
		englishStrings.Add("Select\n<color=#259800>2</color> defense zones\n<color=#259800>1</color> attack zone", 1f);
		
		// The number of seconds is part of the literal text, so a different limit means editing
		// the string itself in both languages.
		russianStrings.Add("за <color=#259800>10</color> секунд", 1f);
		englishStrings.Add("within <color=#259800>10</color> seconds", 1f);
		
		russianStrings.Add("Отсутствует соединение с internet", 1f);
		englishStrings.Add("No internet connection", 1f);
		
		russianStrings.Add("Имя", 1f);
		englishStrings.Add("Set name", 1f);
		
		// From here some pairs run without blank lines between them; blank lines have no effect,
		// and only the order of Add calls counts.
		russianStrings.Add("Доступно обновление! Отличная новость! Новая версия игры доступна для загрузки.", 1f);
		englishStrings.Add("Update is available! Good news! A new version of the game is available.", 1f);
		russianStrings.Add("Обновить", 1f);
		englishStrings.Add("Update", 1f);
		russianStrings.Add("Ошибка соединения с сервером.", 1f);
		englishStrings.Add("Error connection to server.", 1f);
		russianStrings.Add("Соединение с сервером потеряно.", 1f);
		englishStrings.Add("You have been disconnected.", 1f);
		
		// Indices 17 to 32 are eight name and description pairs, each name immediately followed by
		// its description. This matches the enum's alternation of a Skill member and its
		// Description member.
		russianStrings.Add("Мечник", 1f);
		englishStrings.Add("Swordsman", 1f);
		russianStrings.Add("Увеличивает урон\nнаносимый мечом", 1f);
		englishStrings.Add("Increases your\nsword damage", 1f);
		
		russianStrings.Add("Латник", 1f);
		englishStrings.Add("Ironclad", 1f);
		russianStrings.Add("Повышает защиту\nдоспехов", 1f);
		englishStrings.Add("Increases your\narmor protection", 1f);
		russianStrings.Add("Щитолом", 1f);
		// English factor 0.9 at index 21 while the Russian one stays 1; factors are set per
		// language, so one language's text can be scaled without touching the other.
		englishStrings.Add("Shieldbreaker", 0.9f);
		russianStrings.Add("Ускоряет поломку\nщита противника", 1f);
		englishStrings.Add("Hastenes\nyour opponent's\nshield damage", 1f);
		russianStrings.Add("Здоровяк", 1f);
		englishStrings.Add("Husky", 1f);
		russianStrings.Add("Восстанавливает\nздоровье в бою", 1f);
		englishStrings.Add("Regenerates health\nduring the battle", 1f);
		russianStrings.Add("Казначей", 1f);
		englishStrings.Add("Treasurer", 1f);
		russianStrings.Add("Дает в два раза\nбольше золота за бой", 1f);
		englishStrings.Add("Doubles the gold\nearned in the battle", 1f);
		russianStrings.Add("Фехтовальщик", 0.85f);
		englishStrings.Add("Fencer", 1f);
		russianStrings.Add("Каждый подряд\nточный удар наносит\nвсе больше урона", 1f);
		englishStrings.Add("Each consecutive\ndirect hit\nbrings more damage", 1f);
		russianStrings.Add("Мечелом", 1f);
		englishStrings.Add("Sword brake", 1f);
		russianStrings.Add("Разрушает\nмеч противника при\nударе в доспех", 1f);
		englishStrings.Add("Breaks opponent's\nsword when one\nhits your armor", 1f);
		// The Russian name here is the same text as index 29; equal texts still take separate
		// slots, so indices 29 and 31 remain independent.
		russianStrings.Add("Мечелом", 1f);
		englishStrings.Add("Swordbreaker", 1f);
		russianStrings.Add("Разрушает меч противника при ударе в доспех", 1f);
		englishStrings.Add("Power of the opponent's sword is reduced when hitting your armor", 1f);
		russianStrings.Add("Соперники", 1f);
		englishStrings.Add("Opponents", 1f);
		russianStrings.Add("Игроки", 1f);
		englishStrings.Add("Players", 1f);
		russianStrings.Add("Друзья", 1f);
		englishStrings.Add("Friends", 1f);
		russianStrings.Add("Пригласить", 0.9f);
		englishStrings.Add("Invite", 1f);
		russianStrings.Add("Войти через facebook", 1f);
		englishStrings.Add("Log in with facebook", 1f);
		russianStrings.Add("Пригласить друга", 1f);
		englishStrings.Add("Invite friend", 1f);
		// Indices 39 to 43 fill the five FacebookPromo members in order.
		russianStrings.Add("Для игры с друзьями\nи случайными противниками,\nВам необходимо авторизоваться\nчерез Facebook", 1f);
		englishStrings.Add("Log in with your\nFacebook account\nto play with your friends\nand random opponents", 1f);
		russianStrings.Add("Для игры с друзьями,\nВам необходимо авторизоваться\nчерез Facebook", 1f);
		englishStrings.Add("Log in with your\nFacebook account\nto play with your friends", 1f);
		russianStrings.Add("Играй с друзьями!", 1f);
		englishStrings.Add("Play with friends!", 1f);
		russianStrings.Add("Получай", 1f);
		englishStrings.Add("Get", 1f);
		russianStrings.Add("за каждого приглашенного друга!", 1f);
		englishStrings.Add("for invitation of one of your friends!", 1f);
		russianStrings.Add("Поражение", 1f);
		englishStrings.Add("Defeat", 1f);
		
		russianStrings.Add("Уведомления", 1f);
		englishStrings.Add("Notifications", 1f);
		russianStrings.Add("Вызов на бой", 1f);
		englishStrings.Add("Challange", 1f);
		russianStrings.Add("Выйти", 1f);
		englishStrings.Add("Log Out", 1f);
		// Another per-language factor: index 48 is 0.8 in Russian and 1 in English.
		russianStrings.Add("Тренировка", 0.8f);
		englishStrings.Add("Training", 1f);
		russianStrings.Add("Случайно", 1f);
		englishStrings.Add("Random", 1f);
		russianStrings.Add("Пришлашение отправлено", 1f);
		englishStrings.Add("The invitation has been sent", 1f);
		// A factor below 1 can sit on the English side instead: index 51 is 0.9 in English and 1
		// in Russian.
		russianStrings.Add("Пришлашение отправлено.\n Игрок уже бою", 1f);
		englishStrings.Add("The invitation has been sent.\nThe player is fighting\nin another battle now.", 0.9f);
		russianStrings.Add("Пришлашение отправлено\nчерез facebook", 1f);
		englishStrings.Add("The invitation has been sent\nover facebook", 1f);
		russianStrings.Add("Оффлайн", 1f);
		englishStrings.Add("Offline", 1f);
		russianStrings.Add("Игрок вышел из игры", 0.9f);
		englishStrings.Add("Player has left the game", 1f);
		russianStrings.Add("Готов", 1f);
		englishStrings.Add("Ready", 1f);
		russianStrings.Add("В очереди", 1f);
		englishStrings.Add("In queue", 1f);
		russianStrings.Add("В бою", 1f);
		englishStrings.Add("In battle", 1f);
		russianStrings.Add("Приглашение устарело", 1f);
		englishStrings.Add("The invitation is out of date", 1f);
		
		// Long texts without line breaks are stored the same way; nothing here wraps or shortens
		// them.
		russianStrings.Add("При игре через Group Play вы можете играть без доступа в сеть интернет и даже без наличия сети WiFi, к сожалению мы не сможем сохранить игровой прогресс в Вашем Facebook аккаунте.", 1f);
		englishStrings.Add("Group Play allows playing without Internet and WiFi connection. Unfortunately we won't be able to save the game progress in your Facebook account when this mode is activated.", 1f);
		russianStrings.Add("Количество раундов:", 1f);
		englishStrings.Add("Rounds:", 1f);
		russianStrings.Add("Успешных ударов:", 1f);
		englishStrings.Add("Direct hits:", 1f);
		russianStrings.Add("Ударов в блок:", 1f);
		englishStrings.Add("Your hits blocked:", 1f);
		russianStrings.Add("Успешных блоков:", 1f);
		englishStrings.Add("Opponent hits blocked:", 1f);
		russianStrings.Add("Пропущено ударов:", 1f);
		englishStrings.Add("Hits received:", 1f);
		russianStrings.Add("Получено золота:", 1f);
		englishStrings.Add("Gold earned:", 1f);
		
		russianStrings.Add("Способности помогут победить в бою", 1f);
		englishStrings.Add("Skills will help you to win the battle", 1f);
		russianStrings.Add("Выбери одну из\nспособностей", 1f);
		englishStrings.Add("Choose one skill", 1f);
		russianStrings.Add("Купи одну из способностей", 1f);
		englishStrings.Add("Purchase one skill", 1f);
		russianStrings.Add("Чтобы использовать\nспособность в бою, помести\nее в свободный слот", 1f);
		englishStrings.Add("Drag a skill to the\nfree slot to activate it", 1f);
		russianStrings.Add("Начни тренировочной бой", 1f);
		englishStrings.Add("Start the training battle", 1f);
		russianStrings.Add("Победоносец", 1f);
		englishStrings.Add("Победоносец", 1f);
		russianStrings.Add("Поздравляем!", 1f);
		englishStrings.Add("Congratulations!", 1f);
		russianStrings.Add("Поздравляем с новой победой!", 1f);
		englishStrings.Add("Congratulations on another victory!", 1f);
		russianStrings.Add("Не отчаивайся!", 1f);
		englishStrings.Add("Never say die!", 1f);
		// The coin amounts are written into the text rather than formatted from a value, so these
		// strings do not follow any change to the amount awarded.
		russianStrings.Add("Ты получаешь 30000 монет!", 1f);
		englishStrings.Add("You get 30,000 coins!", 1f);
		russianStrings.Add("Ты получаешь 20000 монет!", 1f);
		englishStrings.Add("You get 20,000 coins!", 1f);
		russianStrings.Add("Наточи свой меч", 1f);
		englishStrings.Add("Sharpen your sword", 1f);
		russianStrings.Add("Почини свой щит", 1f);
		englishStrings.Add("Repair your shield", 1f);
		russianStrings.Add("Купи себе способность", 1f);
		englishStrings.Add("Purchase the desired skill", 1f);
		russianStrings.Add("Тебе доступна новая\nспособность!", 1f);
		englishStrings.Add("Now you can purchase\na new skill!", 1f);
		russianStrings.Add("Купи еще одну способность!", 1f);
		englishStrings.Add("Purchase one more skill!", 1f);
		russianStrings.Add("Теперь ты готов\nк настоящему бою!", 1f);
		englishStrings.Add("Now you're ready for a real fight!", 1f);
		russianStrings.Add("Тапни для продолжения", 1f);
		englishStrings.Add("Tap to continue", 1f);
		// Both languages may hold identical text; lookups still go by language and simply return
		// the same characters.
		russianStrings.Add("Challenge", 1f);
		englishStrings.Add("Challenge", 1f);
		russianStrings.Add("Приглашает\nвас в бой", 1f);
		englishStrings.Add("Has sent the\nchallenge to you", 1f);
	
		russianStrings.Add("Пригласи друга\nиз facebook", 1f);
		englishStrings.Add("Invite your\nFacebook friend", 1f);
		russianStrings.Add("Пригласи друга и получи", 1f);
		englishStrings.Add("Invite the friend and get", 1f);
		russianStrings.Add("Вызови игрока\nна бой", 1f);
		englishStrings.Add("Challenge your\nfriend", 1f);
	
		// Indices 89, 90 and 91 differ only in the store they name; GetString does no selection,
		// so the caller picks one by passing the matching enum member.
		russianStrings.Add("Пожалуйста, найдите время и оставьте оценку в Google Play. Ваши отзывы помогают нам создавать новые интересные игры!", 1f);
		englishStrings.Add("Please take a moment to leave a review on the Google Play. Your ratings help us bring more great games to you!", 1f);
		russianStrings.Add("Пожалуйста, найдите время и оставьте оценку в Samsung Apps. Ваши отзывы помогают нам создавать новые интересные игры!", 1f);
		englishStrings.Add("Please take a moment to leave a review on the Samsung Apps. Your ratings help us bring more great games to you!", 1f);
		russianStrings.Add("Пожалуйста, найдите время и оставьте оценку в App Store. Ваши отзывы помогают нам создавать новые интересные игры!", 1f);
		englishStrings.Add("Please take a moment to leave a review on the App Store. Your ratings help us bring more great games to you!", 1f);
		russianStrings.Add("Оставить", 1f);
		englishStrings.Add("Rate it!", 1f);
		russianStrings.Add("Позже", 1f);
		englishStrings.Add("Later", 1f);
		russianStrings.Add("Ваша жизнь восстановлена. В бой!", 1f);
		englishStrings.Add("Live's been restored, go on to fight!", 1f);
		russianStrings.Add("Получи", 1f);
		englishStrings.Add("Get", 1f);
		
		russianStrings.Add("Настройки", 1f);
		englishStrings.Add("Settings", 1f);
		russianStrings.Add("Звук", 1f);
		englishStrings.Add("Sound", 1f);
		russianStrings.Add("Музыка", 1f);
		englishStrings.Add("Music", 1f);
		russianStrings.Add("Продолжить проигрывание текущего медиа файла и выключить звук в игре?", 1f);
		englishStrings.Add("Do you want to keep playing the active music and mute the game sound?", 1f);
		
		russianStrings.Add("Ремонтные работы", 1f);
		englishStrings.Add("Repair work", 1f);
		russianStrings.Add("На сервере проводятся\nработы по улучшению игры.\nПриносим извинения за\nвременное неудобство!\nНадеемся на Ваше понимание.", 1f);
		englishStrings.Add("We are working with the server\nfor improving the game.\nSorry for the inconvenience.\nThank you for your patience.", 1f);
		
		russianStrings.Add("Турнир", 1f);
		englishStrings.Add("Tournament", 1f);
		russianStrings.Add("Бой с другом", 1f);
		englishStrings.Add("Battle with friend", 1f);
		russianStrings.Add("Случайный бой", 1f);
		englishStrings.Add("Random battle", 1f);
		
		russianStrings.Add("Приз", 1f);
		englishStrings.Add("Prize", 1f);
		russianStrings.Add("ставка", 1f);
		englishStrings.Add("stake", 1f);

		// Indices 107 to 111, the last entries, match the last members before StringsCount.
		russianStrings.Add("Ответьте пожалуйста", 1f);
		englishStrings.Add("Share with us", 1f);
		russianStrings.Add("Как вы узнали о нашей\nигре?", 1f);
		englishStrings.Add("How did you know about\nour game?", 1f);
		
		russianStrings.Add("Посоветовали друзья", 1f);
		englishStrings.Add("Recommendation from\na friend", 1f);
		russianStrings.Add("Получил приглашение\nчерез Facebook", 1f);
		englishStrings.Add("Invitation via Facebook", 1f);
		russianStrings.Add("Прочел об игре в\nинтернете", 1f);
		englishStrings.Add("Learned on the Web", 1f);
	}

	
	/// <summary>
	/// Each member's integer value is its index into both tables. A new text needs a member
	/// inserted just before StringsCount and an Add pair at the same position in InitializeStrings;
	/// otherwise every later lookup shifts by one.
	/// </summary>
	public enum StringsEnum:int
	{
		WaitRival,//0
		Upgrade,//1
		Repair,//2	
		Damage,//3
		Defence,//4
		Winner,//5
		Victory,//6
		ExitQuestion,//7
		Lose,//8
		ChooseZones,//9
		TimeLimit,//10
		NoInternet,//11
		SetName,//12
		UpdateAvailable,//13
		UpdateLabel,//14
		ServerConnectionError,//15
		Disconnect,//16
		SkillDamage,//17
		SkillDamageDescription,//18
		SkillArmor,//19
		SkillArmorDescription,//20
		SkillShieldCrasher,//21
		SkillShieldCrasherDescription,//22
		SkillHeal,//23
		SkillHealDescription,//24
		SkillGold,//25
		SkillGoldDescription,//26
		SkillComboHits,//27
		SkillComboHitsDescription,//28
		SkillSwordBrake,//29
		SkillSwordBrakeDescription,//30
		SkillCounterstroke,//31
		SkillCounterstrokeDescription,//32
		OpponentsTitle,//33
		GameFriendsTab,//34
		FacebokFriendsTab,//35
		InviteLabelOnButton,//36
		LoginWithFacebook,//37
		IviteFriend,//38
		FacebookPromo1,//39
		FacebookPromo2,//40
		FacebookPromo3,//41
		FacebookPromo4,//42
		FacebookPromo5,//43
		Defeat,//44
		NotificationsTitle,//45
		NotificationTypeChallange,//46
		Logout,//47
		TrainingButtonLabel,//48
		RandomButtonLabel,//49
		InviteSuccess,//50
		InviteSuccessButInGame, //51
		InviteSuccessOverFacebook,  //52
		PlayerStatusOffline,  //53
		PlayerLeaveGame,  //54
		PlayerStatusReady,  //55
		PlayerStatusInQueue,  //56
		PlayerStatusInGame,  //57
		InviteTimeIsUp, //58
		GroupPlayProgressAttention, //59
		RoundsCountLabel, //60
		SuccessHitsLabel, //61
		HitsInBlockLabel, //62
		SuccessBlocksLabel, //63
		FailedBlocksLabel, //64
		GainedGoldLabel, //65
		SkillsHintInMainMenu,  //66
		SkillsHintInHelpMenu1,  //67
		SkillsHintInHelpMenu2,  //68
		SkillsHintInHelpMenu3,  //69
		TrainingBattleHintInMainMenu,  //70
		AchievementWinner,  //71
		Congratulation1,  //72
		Congratulation2,  //73
		Congratulation3,  //74
		Award30000,  //75
		Award20000,  //76
		SwordRepair,  //77
		ShieldRepair,  //78
		SkillsPromo1,  //79
		SkillsPromo2,  //80
		SkillsPromo3,  //81
		ReadyToFight,  //82
		TapToContinue,  //83
		FBRequestMessage,  //84
		OnBattleInviteMessage,  //85
		InviteYourFBFriend,  //86
		InviteYourFBFriendReward,  //87
		InviteFriendToBattle,  //88
		RateMessageGooglePLay,  //89
		RateMessageSamsungApps,  //90
		RateMessageAppStore,  //91
		RateNowButton,  //92
		RateLaterButton,  //93
		LocalPushMessage,  //94
		FacebookPromoGet,  //95
		SettingsMetro,  //96
		SoundMetro,  //97
		MusicMetro,  //98
		KeepPlayingMedia,  //99
		TechWorkTitle,  //100
		TechWorkDescription,  //101
		GameModeTournament,  //102
		GameModeFriends,  //103
		GameModeRandom,  //104
		PrizeLabel,  //105
		StakeLabel,  //106
		QuestionaryMenuTitle,  //107
		QuestionaryQuestionTitle,  //108
		QuestionaryAnswer1,  //109
		QuestionaryAnswer2,  //110
		QuestionaryAnswer3,  //111
		/// <summary>
		/// Its value, 112, equals the number of Add pairs, so it is one past the last valid index
		/// and passing it to GetString throws.
		/// </summary>
		StringsCount	  //112 Последний элемент и количество элементов в Enum
	}
	
	/// <summary>
	/// Casts the enum to int and indexes the table for the current language. For example,
	/// StringsEnum.Winner has value 5, so for any non-Russian language it returns the sixth English
	/// entry, Winner.
	/// </summary>
	public static string GetString(StringsEnum stringId)
	{
		if(currentLanguage == BaseFunctions.SystemLanguages.Russian)
			return russianStrings[(int)stringId];
		return englishStrings[(int)stringId];
	}
	
	/// <summary>
	/// Same lookup as GetString but returns the stored factor; with the Add calls shown, values
	/// range from 0.75 to 1.
	/// </summary>
	public static float GetSizeString(StringsEnum stringId)
	{
		if(currentLanguage == BaseFunctions.SystemLanguages.Russian)
			return russianStrings.getSize((int)stringId);
		return englishStrings.getSize((int)stringId);
	}

	public enum PushKeys
	{
		pushDuel
	}

	public const LocalizationEnum kTextYes = LocalizationEnum.Yes;
	public const LocalizationEnum kTextNo = LocalizationEnum.No;
	public const LocalizationEnum kTextNoMore = LocalizationEnum.NoMore;
	public const LocalizationEnum kTextLeave = LocalizationEnum.Leave;
	public const LocalizationEnum kTextGiveUp = LocalizationEnum.GiveUp;
	public const LocalizationEnum kBattleRoundF = LocalizationEnum.RoundLabel;
	public const LocalizationEnum kBattleLastRoundF = LocalizationEnum.LastRound;
	public const LocalizationEnum kBattleLeaveW = LocalizationEnum.ExitQuestion;
	public const LocalizationEnum kBattleWarning = LocalizationEnum.Lose;

	/// <summary>
	/// Names of the string files asked for with the catalogs and before them. Each file holds, per
	/// language code, the texts by key; a text with several forms is a list and the index picks one.
	/// </summary>
	public static string[] sourceFiles = new string[] { "strings" };
	public static string[] preloadFiles = new string[] { "preload" };

	static Dictionary<string, Dictionary<string, string[]>> loadedStrings = new Dictionary<string, Dictionary<string, string[]>>();
	static IDictionary multilanguageStrings = new Hashtable();

	public static string currentLangCode
	{
		get
		{
			return GetLangCode(currentLanguage);
		}
	}

	static string GetLangCode(BaseFunctions.SystemLanguages language)
	{
		switch (language.ToString())
		{
			case "Russian":
			case "ru":
				return "ru";
			case "German":
				return "de";
			case "Spanish":
				return "es";
			case "French":
				return "fr";
			case "Italian":
				return "it";
			case "Portuguese":
				return "pt";
			case "Polish":
				return "pl";
			case "Turkish":
				return "tr";
			case "Ukrainian":
				return "uk";
		}
		return "en";
	}

	public static bool LoadDataFiles(IDictionary data, string[] files)
	{
		foreach (string file in files)
		{
			IDictionary languages = data[file] as IDictionary;
			if (languages == null)
				return false;
			foreach (DictionaryEntry language in languages)
			{
				Dictionary<string, string[]> table;
				if (!loadedStrings.TryGetValue((string)language.Key, out table))
				{
					table = new Dictionary<string, string[]>();
					loadedStrings[(string)language.Key] = table;
				}
				foreach (DictionaryEntry text in (IDictionary)language.Value)
				{
					IList forms = text.Value as IList;
					if (forms == null)
					{
						table[(string)text.Key] = new string[] { (string)text.Value };
					}
					else
					{
						string[] values = new string[forms.Count];
						forms.CopyTo(values, 0);
						table[(string)text.Key] = values;
					}
				}
			}
		}
		return true;
	}

	public static bool LoadMultilanguageStrings(IDictionary data)
	{
		multilanguageStrings = data;
		return true;
	}

	static string FindString(string key, int index, string langCode)
	{
		Dictionary<string, string[]> table;
		string[] forms;
		if ((loadedStrings.TryGetValue(langCode, out table) && table.TryGetValue(key, out forms))
			|| (loadedStrings.TryGetValue("en", out table) && table.TryGetValue(key, out forms)))
			return forms[Math.Min(index, forms.Length - 1)];
		return null;
	}

	/// <summary>
	/// Text of the key in the current language, or in English where that language lacks it; a key
	/// found in neither gives the key itself, or an empty string when keepKeyIfMissing is false.
	/// </summary>
	public static string GetString(string stringId, int index = 0, bool keepKeyIfMissing = true)
	{
		string text = FindString(stringId, index, currentLangCode);
		if (text != null)
			return text;
		return keepKeyIfMissing ? stringId : string.Empty;
	}

	public static string GetString(LocalizationEnum stringId, int index = 0, bool keepKeyIfMissing = true)
	{
		return GetString(stringId.ToString(), index, keepKeyIfMissing);
	}

	public static string GetString(LocalizationEnum stringId, bool keepKeyIfMissing)
	{
		return GetString(stringId.ToString(), 0, keepKeyIfMissing);
	}

	public static string GetString(LocalizationEnum stringId, BaseFunctions.SystemLanguages language)
	{
		return FindString(stringId.ToString(), 0, GetLangCode(language)) ?? stringId.ToString();
	}

	public static float GetSizeOfString(LocalizationEnum stringId, BaseFunctions.SystemLanguages language)
	{
		return 1f;
	}

	public static bool IsKeyExist(string stringId)
	{
		return FindString(stringId, 0, currentLangCode) != null;
	}

	public static string GetStringOrDefault(string stringId, string defaultId)
	{
		return GetString(IsKeyExist(stringId) ? stringId : defaultId);
	}

	public static string GetStringForLang(string stringId, string langCode)
	{
		IDictionary texts = multilanguageStrings[stringId] as IDictionary;
		if (texts == null)
			return stringId;
		return (string)(texts[langCode] ?? texts["en"]);
	}
}
