/*
 * Identifies an avatar by type, a per-type id and a color variant, and converts between this form,
 * a server dictionary, a single legacy integer and a sprite name. The legacy integer packs the
 * type as an offset: Male as is, Monster +100, Female +300, Lord +400, and Default or any other
 * type as 999. SetFromLegacyAvatarId maps that integer back to a type and id.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public struct AvatarData
{
    public enum Type
    {
        Default = 0,
        Male = 1,
        Female = 2,
        Monster = 3,
        Lord = 4,
    }

  public Type     type;
  public int      id;
  public int      colorId;

  /// <summary>
  /// The interop attributes let callers omit newType, which then defaults to Male, while id and
  /// color default to 0.
  /// </summary>
  public AvatarData ([System.Runtime.InteropServices.Optional]
   [System.Runtime.InteropServices.DefaultParameterValue(Type.Male)] Type newType, 
      int newId = 0, int color = 0)
  {
    type = newType;
    id = newId;
    colorId = color;
  }

    public AvatarData(IDictionary data)
    {
        // Values are unboxed as double before the cast to int, so the dictionary must hold numbers
        // as doubles. "type" and "id" are required, while "color" is optional and defaults to 0.
        type = (Type)(int)(double)data["type"];
        id = (int)(double)data["id"];

        colorId = 0;
        if (data.Contains("color"))
        {
            colorId = (int)(double)data["color"];
        }
    }

    /// <summary>
    /// Этот метод для обратной совместимости с Web, мы там не будем переделывать, там используется один int для передачи аватаров, а не 2
    /// </summary>
    /// <returns></returns>
    public int GetLegacyAvatarId ()
  {
    switch (type)
    {
      case Type.Male:
      {
        return id;
      }

      case Type.Monster:
      {
        return id + 100;
      }

      case Type.Female:
      {
        return id + 300;
      }

      case Type.Lord:
      {
        return id + 400;
      }
      case Type.Default:
      default:
          {
              return 999;
          }
    }
  }

  /// <summary>
  /// Ranges are 100-299 for Monster, 300-399 for Female, 400-499 for Lord and exactly 999 for
  /// Default; any other value stays Male with id equal to the input. For example, 305 gives Female
  /// 5 and 250 gives Monster 150.
  /// </summary>
  public void SetFromLegacyAvatarId (int avatarId)
  {
    type = Type.Male;
    id = avatarId;
    if ( avatarId >= 100 && avatarId < 300)
    {
      type = Type.Monster;
      id = avatarId - 100;       
    }
    else if ( avatarId >= 300 && avatarId < 400)
    {
      type = Type.Female;
      id = avatarId - 300;       
    }
    else if ( avatarId >= 400 && avatarId < 500)
    {
      type = Type.Lord;
      id = avatarId - 400;       
    }
        else if (avatarId == 999)
        {
            type = Type.Default;
            id = 0;
        }
    }

    #region Class functions
  /// <summary>
  /// All three fields must match, including colorId.
  /// </summary>
  public bool IsEqual (AvatarData compareData)
  {
    if (this.type == compareData.type &&
    this.id == compareData.id &&
    this.colorId == compareData.colorId)
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Имя на картинку из ресурсов для аватара
  /// </summary>
  /// <returns></returns>
  public string GetAvatarSpriteName ()
  {
    switch (type)
    {
      case Type.Default:
        {
          return "default_avatar";
        }
            case Type.Male:
      {
        return "avatar_man_" + id; 
      }
          

      case Type.Female:
      {
        return "avatar_woman_" + id; 
      }
           

      case Type.Lord:
      {
        return "avatar_lord_" + id; 
      }
           

      case Type.Monster:
      {
        // colorId is zero-based but the sprite suffix is one-based: id 2 with colorId 0 gives
        // "avatar_monster_2_c1".
        return "avatar_monster_" + id + "_c" + (colorId + 1); 
      }

      default:
      {
        return "default_avatar";
      }
    }
  }
  #endregion

}
