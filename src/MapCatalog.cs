/*
 * Turns the server's map catalog, a JSON object keyed by point id, into the static points array
 * and the fbPosts table, and answers lookups and unlock checks against the player's saved
 * progress. LoadAllCatalog drops points newer than the client, reads positions, icons and
 * conditions, sorts by level and sublevel, then pushes each condition's win requirement onto the
 * point it names. Condition checks skill-card tiers or win and loss counts from
 * PlayerData.preferences, and a MapPoint needs all of its conditions at once. ParseFbPostIfExist
 * writes into fbPosts, so LoadAllCatalog must create or clear that table before parsing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static BaseFunctions;

public class MapCatalog {
	/// <summary>
	/// GetMapY maps normalized catalog y values 0..1 onto world y -1.2..3.6 using these two
	/// constants.
	/// </summary>
	private const float MAP_Y_MIN = -1.2f;
	private const float MAP_Y_HEIGHT = 4.8f;

	public enum IconType {
		Knight,
        Monster,
        Tournament,
        Lord,
        Gold,
        Crystals,
        Chest,
        Wheel,
        GuideBattle,
        GuardianBattle,
        RandomBattle
	}

	/// <summary>
	/// One requirement of a map point. Its id names either a Skill1..Skill9 tier or another map
	/// point whose saved win or loss count must reach needWinCount or needLoseCount.
	/// </summary>
	public struct Condition
	{
		public string	id;
		public string 	parentId;
		public int		needWinCount;
		public int		needLoseCount;

		public string	localeId;
		public string	ru;
		public string	en;


		/// <summary>
		/// Skill keys come in tiers of three: Skill1-3 need one, two or three active skills at
		/// level 1 or above, Skill4-6 the same at level 2, and Skill7-9 at level 3. Any other key
		/// is read as a map point id whose progress must reach both needWinCount and needLoseCount,
		/// so a zero requirement always passes.
		/// </summary>
		public bool IsSatisfied(string key)
		{
			if (key == "Skill1")
			{
				return GetActiveSkillCardCount(1) >= 1;
			}
			else if (key == "Skill2" )
			{
				return GetActiveSkillCardCount(1) >= 2;
			}
			else if (key == "Skill3")
			{
				return GetActiveSkillCardCount(1) >= 3;
			}
			else if (key == "Skill4" )
			{
				return GetActiveSkillCardCount(2) >= 1;
			}
			else if (key == "Skill5")
			{
				return GetActiveSkillCardCount(2) >= 2;
			}
			else if (key == "Skill6" )
			{
				return GetActiveSkillCardCount(2) >= 3;
			}
			else if (key == "Skill7")
			{
				return GetActiveSkillCardCount(3) >= 1;
			}
			else if (key == "Skill8" )
			{
				return GetActiveSkillCardCount(3) >= 2;
			}
			else if (key == "Skill9")
			{
				return GetActiveSkillCardCount(3) >= 3;
			}
			if( PlayerData.preferences.MapPointProgress( key ).winCount < needWinCount )
			{
				return false;
			}

			if( PlayerData.preferences.MapPointProgress( key ).loseCount < needLoseCount )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Counts the entries of activeSkills that have an id above zero and a skillsInfo record at
		/// needLevel or higher.
		/// </summary>
		private int GetActiveSkillCardCount(int needLevel = 1) {
			int res = 0;
			foreach (var skillId in PlayerData.preferences.activeSkills) {
				if (skillId > 0 && PlayerData.preferences.skillsInfo.ContainsKey(skillId) && PlayerData.preferences.skillsInfo[skillId].level >= needLevel) {
					res++;
				}
			}
			return res;
		}

		/// <summary>
		/// Target for the progress display. It mirrors the thresholds in IsSatisfied, and for point
		/// conditions a loss requirement takes precedence over a win requirement.
		/// </summary>
		public int GetNeedCount()
		{
			if (id == "Skill1") {
				return 1;
			}
			else if (id == "Skill2") {
				return 2;
			}
			else if (id == "Skill3") {
				return 3;
			}
			else if (id == "Skill4") {
				return 1;
			}
			else if (id == "Skill5") {
				return 2;
			}
			else if (id == "Skill6") {
				return 3;
			}
			else if (id == "Skill7") {
				return 1;
			}
			else if (id == "Skill8") {
				return 2;
			}
			else if (id == "Skill9") {
				return 3;
			}
			else if( needLoseCount > 0 ) {
				return needLoseCount;
			}
			return needWinCount;
		}

		/// <summary>
		/// Progress is clamped to the target so the display never overshoots: with needLoseCount 2
		/// and 5 saved losses it returns 2. It reads progress by id, which LoadAllCatalog sets to
		/// the same string as the dictionary key that IsSatisfied receives.
		/// </summary>
		public int GetFillCount()
		{
			if (id == "Skill1") {
				return Mathf.Min(GetActiveSkillCardCount(1), 1);
			}
			else if (id == "Skill2") {
				return Mathf.Min(GetActiveSkillCardCount(1), 2);
			}
			else if (id == "Skill3") {
				return Mathf.Min(GetActiveSkillCardCount(1), 3);
			}
			else if (id == "Skill4") {
				return Mathf.Min(GetActiveSkillCardCount(2), 1);
			}
			else if (id == "Skill5") {
				return Mathf.Min(GetActiveSkillCardCount(2), 2);
			}
			else if (id == "Skill6") {
				return Mathf.Min(GetActiveSkillCardCount(2), 3);
			}
			else if (id == "Skill7") {
				return Mathf.Min(GetActiveSkillCardCount(3), 1);
			}
			else if (id == "Skill8") {
				return Mathf.Min(GetActiveSkillCardCount(3), 2);
			}
			else if (id == "Skill9") {
				return Mathf.Min(GetActiveSkillCardCount(3), 3);
			}
			else if( needLoseCount > 0 ) {
				return Mathf.Min(PlayerData.preferences.MapPointProgress( id ).loseCount, needLoseCount);
			}
			return Mathf.Min(PlayerData.preferences.MapPointProgress( id ).winCount, needWinCount );
		}

		public int GetProgressAnimState()
		{
			if (PlayerData.preferences.mapProgressAnimationState.ContainsKey(id))
			{
				return PlayerData.preferences.mapProgressAnimationState[id];
			}
			return 0;
		}

		/// <summary>
		/// Tries the localization key first, then the loaded text for the current language, and
		/// finally builds a key from the balance id, the parent point and the condition id. For
		/// example, balance 3, point Master_2 and condition Skill1 give c3_Master_2_Skill1.
		/// </summary>
		public string ConditionLocalizedDescription() {
			if( localeId != string.Empty ) {
				return Localizations.GetString( localeId, 0, true );
			} else {
				if( Localizations.currentLanguage == SystemLanguages.Russian && !string.IsNullOrEmpty( ru ) ) {
					return ru;
				} else if( Localizations.currentLanguage == SystemLanguages.English && !string.IsNullOrEmpty( en ) ) {
					return en;
				} else {
					return Localizations.GetString( "c" + PlayerData.preferences.balanceId.ToString() + "_" + parentId + "_" + id, 0, true );
				}
			}
		}
	}

	public struct FbPost
	{
		public string localeId;
		public string ru;
		public string en;
		public string ogId;

		public IDictionary description;

		/// <summary>
		/// When localeId is empty and the current language has no loaded text, it returns an empty
		/// string; unlike a Condition, it tries no generated key.
		/// </summary>
		public string LocalizedDescription() {
			if( localeId != string.Empty ) {
				return Localizations.GetString( localeId, 0, true );
			} else {
				if( Localizations.currentLanguage == SystemLanguages.Russian && !string.IsNullOrEmpty( ru ) ) {
					return ru;
				} else if (Localizations.currentLanguage == SystemLanguages.English && !string.IsNullOrEmpty( en ) ) {
					return en;
				}
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// One map location. conditions stays null when the catalog entry has none. wins_to_complete is
	/// not read from JSON; LoadAllCatalog fills it from other points' conditions that name this
	/// point.
	/// </summary>
	public class MapPoint {
		public string id;

		public MapInfo.MapPointsType type;
		public IconType icon;
			public Color iconColor;

		public Vector3 position;
		public int count;

		public float delay;

		public int awardCount;
		public int loseCount;

		public Dictionary<string, Condition> conditions;
		public int wins_to_complete;
		public int level = 0;
		public int sublevel = 0;
		public int titleNeeded = 0;
		public int maxTitle = 0;

		public int requiredStep;
		public int actualMapStep;

		public MapPoint() {
			id = string.Empty;

			icon = IconType.Knight;
				iconColor = Color.white;

			type = MapInfo.MapPointsType.RandomBattle;
			position = Vector2.zero;
			count = 0;
			awardCount = 0;
			loseCount = 0;
			requiredStep = 0;
		}

		/// <summary>
		/// Every condition must hold, and a point with null or empty conditions always passes.
		/// </summary>
		public bool PlayerSatisfiesTheConditions()
		{
			if( conditions != null )
			{
				foreach( var kvp in conditions )
				{
					var condition = kvp.Value;
					
					if( !condition.IsSatisfied(kvp.Key) )
					{
						return false;
					}
				}
			}
			return true;
		}

		public bool haveConditions()
		{
			return (conditions != null && conditions.Count > 0);
		}
	}

		/// <summary>
		/// Holds posts keyed by point id for lord battles and by condition id for conditions. It is
		/// emptied and refilled on every load.
		/// </summary>
		public static Dictionary<string, FbPost> fbPosts;

		public static MapPoint[] points = null;
		public static int currentLordsCount = 16;
		public static List<int> female_lords = new List<int>();

		/// <summary>
		/// Searches linearly by id. On a miss it returns a fresh default MapPoint, never null, so
		/// callers test IsMapPointExist first when a miss matters.
		/// </summary>
		public static MapPoint GetPoint(string id) {
		if (points != null) {
			for (int i = 0; i < points.Length; i++) {
				if (points [i].id == id) {
					return points [i];
				}
			}
		}
		return new MapPoint ();
	}

	public static bool IsMapPointExist(string id) {
		if (points != null) {
			for (int i = 0; i < points.Length; i++) {
				if (points [i].id == id) {
					return true;
				}
			}
		}
		return false;
	}

	public static FbPost GetFbPost(int stageIndex, MapInfo.MapPointsType type)
	{
		// The key joins the type's string form with the stage index. A miss is logged and yields a
		// default FbPost.
		var key = MapInfo.MapPointsTypeString( type ) + stageIndex;
		if( fbPosts != null && fbPosts.ContainsKey( key ) )
		{
			return fbPosts[key];
		}
		Debug.Log( "Failed to find FbPost:" + key );
		return new FbPost();
	}

	/// <summary>
	/// Example: 0.5 becomes 0.5 * 4.8 - 1.2 = 1.2.
	/// </summary>
	private static float GetMapY(float normalizedY) {
		return normalizedY * MAP_Y_HEIGHT + MAP_Y_MIN;
	}

	/// <summary>
	/// Any exception during parsing, such as a missing or mistyped field, is caught and reported as
	/// false. points is replaced only at the end, so it keeps its previous array after a failed
	/// load.
	/// </summary>
	public static bool LoadAllCatalog(object catalogData) {
		try {
			List<MapPoint> newPoints = new List<MapPoint>();
			var jsonCatalog = (IDictionary)catalogData;
			int _currentLordsCount = 0;
			// ParseFbPostIfExist adds to fbPosts, so the table must exist and be empty before the
			// loop starts.
			if( fbPosts != null )
			{
				fbPosts.Clear();
			}
			else
			{
				fbPosts = new Dictionary<string, FbPost>();
			}
			foreach( string pointId in jsonCatalog.Keys )
			{
				IDictionary jsonPoint = (IDictionary)jsonCatalog[pointId];
				int version = Catalogs.GetIntField(jsonPoint, "ver", 0);
				// Points whose ver is above the running client version are skipped entirely and do
				// not count as lords.
				if( version <= MainInterface.clientVersion )
				{
					MapPoint newPoint = new MapPoint();
					newPoint.id = pointId;
					if( newPoint.id.Contains( "Master_" ) ) {
						_currentLordsCount++;
					}
					newPoint.type = (MapInfo.MapPointsType)Catalogs.GetIntField(jsonPoint, "type", (int)MapInfo.MapPointsType.RandomBattle);
					if (newPoint.type == MapInfo.MapPointsType.LordBattle)
					{
						ParseFbPostIfExist(newPoint.id, jsonPoint);
					}

					float posX = Catalogs.GetFloatField(jsonPoint, "x", 0);
					float posY = GetMapY(Catalogs.GetFloatField(jsonPoint, "y", 0));
					float posZ = Catalogs.GetFloatField(jsonPoint, "z", 0);
					newPoint.position = new Vector3(posX, posY, posZ);
					newPoint.level = Catalogs.GetIntField(jsonPoint, "level", newPoint.level);
					newPoint.titleNeeded = Catalogs.GetIntField(jsonPoint, "title", 0);
					newPoint.maxTitle = Catalogs.GetIntField(jsonPoint, "max_title", -1);

					newPoint.count = Catalogs.GetIntField(jsonPoint, "count", 0);
					newPoint.awardCount = Catalogs.GetIntField(jsonPoint, "award_count", 0);
					newPoint.loseCount = Catalogs.GetIntField(jsonPoint, "lose_count", 0);

					newPoint.icon = (IconType)Catalogs.GetIntField(jsonPoint, "icon", 0);
					newPoint.sublevel = Catalogs.GetIntField(jsonPoint, "sub", 0);
					newPoint.requiredStep = Catalogs.GetIntField(jsonPoint, "need_step", 0);
					newPoint.actualMapStep = Catalogs.GetIntField(jsonPoint, "step", 0);


					// Color channels arrive as numbers from 0 to 255 and are scaled to 0..1. If r,
					// g or b is missing, the default white is kept.
					if (jsonPoint.Contains("color"))
					{
						var colorRaw = (IDictionary)jsonPoint["color"];
						if (colorRaw.Contains("r") && colorRaw.Contains("g") && colorRaw.Contains("b"))
						{
							newPoint.iconColor = new Color((float)(double)colorRaw["r"] / 255.0f, (float)(double)colorRaw["g"] / 255.0f, (float) (double)colorRaw["b"] / 255.0f);
						}
					}

					newPoint.delay = Catalogs.GetFloatField(jsonPoint, "delay", 0);
					newPoint.conditions = null;
					
					if( jsonPoint.Contains( "conditions" ) )
					{
						var jsonConditions = (IDictionary)jsonPoint["conditions"];
						newPoint.conditions = new Dictionary<string, MapCatalog.Condition>();
						// Each condition records its owning point as parentId, which the
						// localization fallback key uses, and it may carry its own post keyed by
						// the condition id.
						foreach( string conditionId in jsonConditions.Keys )
						{
							var jsonCondition = (IDictionary)jsonConditions[conditionId];
							Condition condition = new Condition();
							condition.id = conditionId;
							condition.needWinCount = Catalogs.GetIntField(jsonCondition, "win_count", 0);
							condition.needLoseCount = Catalogs.GetIntField(jsonCondition, "lose_count", 0);

							condition.localeId = Catalogs.GetStringField(jsonCondition, "loc_id", string.Empty);
							condition.ru = Catalogs.GetStringField(jsonCondition, "ru", string.Empty);
							condition.en = Catalogs.GetStringField(jsonCondition, "en", string.Empty);
							condition.parentId = newPoint.id;

							ParseFbPostIfExist(conditionId, jsonCondition);

							newPoint.conditions.Add(conditionId, condition);
						}

					}

					newPoints.Add(newPoint);
				}
			}
			currentLordsCount = _currentLordsCount;
			// Sorts in place, gnome style, by level and then sublevel: an out-of-order pair is
			// swapped and the index steps back to recheck it; otherwise the index moves forward.
			// Only strict less-than comparisons swap, so equal points keep catalog order. For
			// example, levels 2,1,1 become 1,1,2.
			int i = 1;
			//sort
			if (newPoints.Count > 1) do {
				if ((newPoints[i].level < newPoints[i - 1].level) || 
				    ( newPoints[i].level == newPoints[i - 1].level && newPoints[i].sublevel < newPoints[i - 1].sublevel)) {
					MapPoint swap = newPoints [i];
					newPoints [i] = newPoints [i - 1];
					newPoints [i - 1] = swap;
					if (i > 1) {
						i--;
					}
				}
				else {
					i++;
				}
				
			}
			while (i < newPoints.Count);
			// For each condition whose id matches a loaded point, that point's wins_to_complete is
			// raised to the largest needWinCount asked of it. Two conditions asking 3 and 5 wins
			// of the same point leave it at 5.
			for (int j = 0; j < newPoints.Count; j++)
			{
				if( newPoints[j].conditions != null )
				{
					foreach( var newPointConditionKv in newPoints[j].conditions )
					{
						var neighborCondition = newPointConditionKv.Value;
						i = 0;
						while( i < newPoints.Count )
						{
							if( neighborCondition.id.Equals( newPoints[i].id ) )
							{
								if( newPoints[i].wins_to_complete < neighborCondition.needWinCount )
								{
									newPoints[i].wins_to_complete = neighborCondition.needWinCount;
								}
							}
								++i;
						}
					}
				}
			}

			points = newPoints.ToArray();
		} catch {
			Debug.LogError("MapCatalog load error");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only the first post stored under a key is kept; later posts with the same key are ignored.
	/// </summary>
	public static void ParseFbPostIfExist(string key, IDictionary data) {
		if (data.Contains("fb_post"))
		{
			IDictionary fbPost = data["fb_post"] as IDictionary;
			FbPost newFbPost = new FbPost();
			newFbPost.localeId = Catalogs.GetStringField(fbPost, "loc_id", string.Empty);
			newFbPost.ru = Catalogs.GetStringField(fbPost, "ru", string.Empty);
			newFbPost.en = Catalogs.GetStringField(fbPost, "en", string.Empty);
			newFbPost.ogId = Catalogs.GetStringField(fbPost, "ogId", string.Empty);
			if (fbPost.Contains("desc"))
			{
				newFbPost.description = (IDictionary)fbPost["desc"];
			}

			if (!fbPosts.ContainsKey(key))
			{
				fbPosts.Add(key, newFbPost);
			}
		}
	}
}
