using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Linq;


#if WINDOWS_PHONE
using System.Xml.Serialization;
#endif

#if NETFX_CORE
using System.Security.Cryptography.X509Certificates;
#else
using System.Security.Cryptography.X509Certificates;
#endif





///<summary>
///Resolution of device.
///</summary>
public enum Resolutions
{
  ///<summary>
  ///Resolution like iphone 2g-3gs.
  ///</summary>
  LowResolution,
  ///<summary>
  ///Resolution from iphone 4 and up.
  ///</summary>
  HighResolution
}

///<summary>
///Xp growth take place when certain event occurs. You can add new event with number >= 100.
///</summary>
public enum XpGrowEvent
{

  ///<summary>
  ///In case you need to make custom event.
  ///</summary>
  custom=-1,

  ///<summary>
  ///Add xp for battle win.
  ///</summary>
  win,

  ///<summary>
  ///Add xp for battle lose.
  ///</summary>
  lose,

  ///<summary>
  ///Add xp for win or lose tournament battle.
  ///</summary>
  tournament,

  ///<summary>
  ///Add xp for gain 1 star in battle.
  ///</summary>
  star1,

  ///<summary>
  ///Add xp for gain 2 star in battle.
  ///</summary>
  star2,

  ///<summary>
  ///Add xp for gain 3 star in battle.
  ///</summary>
  star3,

  ///<summary>
  /// For tutorial battle.
  ///</summary>
  training_win,

  ///<summary>
  ///Reward for won battle with free-for-all bot (can only by one).
  ///</summary>
  fake_random_bot


}

public enum ItemType
{
  Weapon,//0
  Shield,//1
  Armor,//2
  Skill,//3
  Skin,//4
}

public enum ModelType
{
  Man,//0
  Woman,//1
  Wooden,//2
  Bull,//3
  Orc,//4
  Skeleton,//5
  Egipt,//6
  Lizard,//7
  Stone,//8
  Lich,//9
  Lord,//10
  Eagle,//11
  FireMan,//12
  IceMan,//13

  ModelCount,//14
  Blue
}

public enum InventoryColor
{
  Black, 
  White,
  Gold, 
  Green,
  Red,
  Violet,
  Pink,
  Blue,
  DarkGold,
  Turquoise,
  Orange
}

public enum RewardTypeContent
{
  Gold,
  Crystals,
  Battles,
  Subscription,
  Skill,
  Outfit,
  Wheel
}

public enum RewardTypeImage
{
  gold_1,
  gold_2,
  gold_3,
  gold_4,
  crystals_1,
  crystals_2,
  crystals_3,
  crystals_4,
  battle_1,
  battle_3,
  battle_10,
  subscription_1,
  subscription_3,
  free_skill,
  free_item,
  one_more
}

public enum ModelPart
{
  Armor,
  Helmet,
  Weapon,
  Shield,
  Skill
}

#region equip/upgrade/purchase

public enum ThresholdType
{
  PlayerSelectSkill,
  PlayerSelectDefend,
  PlayerSelectAttack,
  EnemySelectSkill,
  EnemySelectDefend,
  EnemySelectAttack,
  Count
}

public struct turn_param
{
  public int t_num;
  public int pl1_at;
  public int pl1_dfn1;
  public int pl1_dfn2;
  public int pl1_res_health;
  public int pl2_at;
  public int pl2_dfn1;
  public int pl2_dfn2;
  public int pl2_res_health;
}

public delegate void PurchaseTransactionDelegate(PurchaseTransactionResult result,int goldLeft);
public delegate void UpgradeTransactionDelegate(UpgradeTransactionResult result,int goldLeft,int newItemLevel);
public delegate void EquipTransactionDelegate(EquipTransactionResult result);

public enum PurchaseTransactionResult
{
  ItemSuccessfullPurchased,
  LevelRequirementMismatch,
  NotEnoughtGold,
  AlreadyHave,
  UnknownId,
  NetworkError
}

public enum UpgradeTransactionResult
{
  ItemSuccessfulUpgraded,
  ItemNotExist,
  ItemNotBought,
  NotEnoughGold,
  MaximalUpgrade,
  NetworkError
}

public enum EquipTransactionResult
{
  ItemSuccesfullEquiped,
  LevelRequirementMismatch,
  ItemNotBuyed,
  NetworkError,
  ItemNotExist
}

#endregion



#region authorization

///<summary>
///Delegate for checking install complitetion
///</summary>
public delegate void CheckLicenceDelegate(bool isNeedCheck);

public delegate void ServerResponseDelegate(string jsonString);
public delegate void GetIdDelegate(int id);

public enum DisconnectReason
{
  Logout,

  WrongPassword,

  ServerError,

  NeedReconnect,

  NetworkError,

  VersionMismatch,

  AnotherClientLoggined,
  TechnicalWork,
  CatalogsLoadingError,
  MissingLoginTypeArgument
}

#endregion

#region users
public enum AvailabilityStatus
{
  Offline,
  Online,
  InQueue,
  InGame
}
#endregion



internal class be
{
}

#region interface
internal interface IHideDialogInterface
{
  void Hide();
}
#endregion

namespace GameAnalyticsSDK
{
  public enum GAGender
  {
    Male = 1, // Must be explicitly set to match C++ GameAnalyticsCWrapper.h
    Female = 2
  }

  public enum GAErrorSeverity
  {
    Debug = 1, // Must be explicitly set to match C++ GameAnalyticsCWrapper.h
    Info = 2,
    Warning = 3,
    Error = 4,
    Critical = 5
  }

  public enum GAResourceFlowType
  {
    Source = 1, // Must be explicitly set to match C++ GameAnalyticsCWrapper.h
    Sink = 2
  }

  public enum GAProgressionStatus
  {
    Start = 1, // Must be explicitly set to match C++ GameAnalyticsCWrapper.h
    Complete = 2,
    Fail = 3
  }
}
