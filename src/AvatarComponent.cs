/*
 * Builds a three-layer avatar badge from a portrait, a title shield and a tinted shield
 * background, each shown through an ImageLoader. UpdateImages derives sprite names from avatarData
 * and titleId and asks each loader to show its sprite. Each load callback then applies the size
 * and, when isLeftSide is false, mirrors the image around the Y axis. The static helpers build
 * shield sprite names and pick the background tint, so other code can use them without an
 * instance. isFirstUpdateSuccess links successive calls: after the first UpdateImages, the shield
 * layers reload only when their computed name changes.
 */
using UnityEngine;


public class AvatarComponent : MonoBehaviour {

  public int titleId;

  /// <summary>
  /// Selects the monster shield sprite set, which is numbered by titleId unchanged instead of
  /// titleId - 1; see GetShieldSpriteName.
  /// </summary>
  public bool isNeedUseMonsterShields;

  /// <summary>
  /// When true, GetShieldBackgroundColor returns black whatever the avatar type is.
  /// </summary>
  public bool isGuardian;

  public ImageLoader avatarImage;
  public ImageLoader shieldImage;
  public ImageLoader shieldBackgroundImage;

  public AvatarData avatarData = new AvatarData();

  /// <summary>
  /// Scale passed to SetImageSize for the portrait and the shield; the background uses 2.78 times
  /// this value.
  /// </summary>
  public float imageSize = 1.0f;
  public bool isLeftSide = true;

  public static Material grayMaterial = null;

  /// <summary>
  /// Stays false until the first UpdateImages completes; while it is false, both shield layers load
  /// unconditionally.
  /// </summary>
  public bool isFirstUpdateSuccess = false;

  /// <summary>
  /// Background tints for non-monster avatars, indexed directly by avatarData.id from 0 to 19; some
  /// colors repeat at different indices.
  /// </summary>
  private static Color[] shieldBackColors = new Color[20]
  {
 new Color(148.0f / 255.0f, 24.0f / 255.0f, 36.0f / 255.0f, 255.0f / 255.0f),
 new Color(9.0f / 255.0f, 171.0f / 255.0f, 136.0f / 255.0f, 255.0f / 255.0f),
 new Color(76.0f / 255.0f, 136.0f / 255.0f, 22.0f / 255.0f, 255.0f / 255.0f),
 new Color(55.0f / 255.0f, 55.0f / 255.0f, 55.0f / 255.0f, 255.0f / 255.0f),
 new Color(12.0f / 255.0f, 59.0f / 255.0f, 171.0f / 255.0f, 255.0f / 255.0f),
 new Color(107.0f / 255.0f, 6.0f / 255.0f, 160.0f / 255.0f, 255.0f / 255.0f),
 new Color(242.0f / 255.0f, 84.0f / 255.0f, 111.0f / 255.0f, 255.0f / 255.0f),
 new Color(247.0f / 255.0f, 204.0f / 255.0f, 3.0f / 255.0f, 255.0f / 255.0f),
 new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f),
 new Color(250.0f / 255.0f, 98.0f / 255.0f, 5.0f / 255.0f, 255.0f / 255.0f),
 new Color(55.0f / 255.0f, 55.0f / 255.0f, 55.0f / 255.0f, 255.0f / 255.0f),
 new Color(250.0f / 255.0f, 98.0f / 255.0f, 5.0f / 255.0f, 255.0f / 255.0f),
 new Color(242.0f / 255.0f, 84.0f / 255.0f, 111.0f / 255.0f, 255.0f / 255.0f),
 new Color(148.0f / 255.0f, 24.0f / 255.0f, 36.0f / 255.0f, 255.0f / 255.0f),
 new Color(12.0f / 255.0f, 59.0f / 255.0f, 171.0f / 255.0f, 255.0f / 255.0f),
 new Color(247.0f / 255.0f, 204.0f / 255.0f, 3.0f / 255.0f, 255.0f / 255.0f),
 new Color(76.0f / 255.0f, 136.0f / 255.0f, 22.0f / 255.0f, 255.0f / 255.0f),
 new Color(9.0f / 255.0f, 171.0f / 255.0f, 136.0f / 255.0f, 255.0f / 255.0f),
 new Color(107.0f / 255.0f, 6.0f / 255.0f, 160.0f / 255.0f, 255.0f / 255.0f),
 new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f)
  };

  /// <summary>
  /// Background tints for monster avatars, indexed by avatarData.id from 0 to 9.
  /// </summary>
  private static Color[] shieldBackColorsForMonsters = new Color[10]{    
    new Color(173.0f / 255.0f, 189.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f),
    new Color(55.0f / 255.0f, 94.0f / 255.0f, 137.0f / 255.0f, 255.0f / 255.0f),
    new Color(112.0f / 255.0f, 10.0f / 255.0f, 10.0f / 255.0f, 255.0f / 255.0f),
    new Color(38.0f / 255.0f, 61.0f / 255.0f, 96.0f / 255.0f, 255.0f / 255.0f),
    new Color(131.0f / 255.0f, 80.0f / 255.0f, 19.0f / 255.0f, 255.0f / 255.0f),
    new Color(168.0f / 255.0f, 160.0f / 255.0f, 80.0f / 255.0f, 255.0f / 255.0f),
    new Color(188.0f / 255.0f, 79.0f / 255.0f, 20.0f / 255.0f, 255.0f / 255.0f),
    new Color(131.0f / 255.0f, 23.0f / 255.0f, 23.0f / 255.0f, 255.0f / 255.0f),
    Color.yellow,
    new Color(111.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f)
  };

  /// <summary>
  /// Holds the same RGB values in the same order as ClanFlagData.colorList, stored as 0-255 bytes,
  /// so a color changed in one table differs from the other unless both are edited.
  /// </summary>
  public static Color32[] flagColors = new Color32[10]
  {
    new Color32(250, 128, 153, 255),
    new Color32(255, 255, 255, 255),
    new Color32(39,39,39,255),
    new  Color32(181 ,18 ,19 ,255),
    new  Color32(255 ,100 , 0,255),
    new  Color32(233,215,70,255),
    new  Color32(17,133,26,255),
    new  Color32(0,175,196,255),
    new  Color32(0,40,100,255),
    new  Color32(112,0,164,255),
  };

  /// <summary>
  /// Ten label colors built with three components, so alpha takes Color's default of 1.
  /// </summary>
  public static Color[] labelOnFlagColors = new Color[10]{
    new Color(1.0f,1.0f,1.0f),
    new Color(129.0f/255.0f,129.0f/255.0f,129.0f/255.0f),
    new Color(67.0f/255.0f,181.0f/255.0f,93.0f/255.0f),
    new Color(252.0f/255.0f,78.0f/255.0f,95.0f/255.0f),
    new Color(205.0f/255.0f,90.0f/255.0f,230.0f/255.0f),
    new Color(1.0f,145.0f/255.0f,180.0f/255.0f),
    new Color(125.0f/255.0f,115.0f/255.0f,235.0f/255.0f),
    new Color(1.0f,215.0f/255.0f,90.0f/255.0f),
    new Color(75.0f/255.0f,215.0f/255.0f,200.0f/255.0f),
    new Color(1.0f,160.0f/255.0f,10.0f/255.0f)
  };

  /// <summary>
  /// Each call reloads the portrait, whose sprite name comes from avatarData.GetAvatarSpriteName.
  /// </summary>
  public void UpdateImages ()
  {
    avatarImage.imageName = avatarData.GetAvatarSpriteName ();
    avatarImage.assetName = avatarImage.imageName;
    // Size and rotation are set inside the callback, after the loader reports the sprite shown, so
    // they act on the loaded image component.
    avatarImage.ShowImage (delegate
    {
      avatarImage.SetImageSize (imageSize);
      // A 180 degree turn about Y mirrors the image horizontally for the right-hand side, and 0
      // restores the unmirrored pose; the same rule is applied to all three layers.
      if (isLeftSide)
      {
        avatarImage.ImageComponent.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, 0.0f));
      }
      else
      {
        avatarImage.ImageComponent.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 180.0f, 0.0f));
      }
    });

    // Comparing the loader's current imageName with the freshly computed name skips a reload when
    // titleId and the monster flag give the same sprite as before.
    if (!isFirstUpdateSuccess ||
       shieldImage.imageName != GetShieldSpriteName(titleId, isNeedUseMonsterShields))
    {
        shieldImage.imageName = GetShieldSpriteName(titleId, isNeedUseMonsterShields);
        shieldImage.assetName = shieldImage.imageName;
        shieldImage.ShowImage (delegate
        {
            shieldImage.SetImageSize (imageSize);
            if (isLeftSide)
            {
                shieldImage.ImageComponent.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, 0.0f));
            }
            else
            {
                shieldImage.ImageComponent.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 180.0f, 0.0f));
            }
        });
    }
    if (!isFirstUpdateSuccess ||
       shieldBackgroundImage.imageName != GetShieldBackgroundSpriteName(titleId, isNeedUseMonsterShields))
    {
        shieldBackgroundImage.imageName = GetShieldBackgroundSpriteName(titleId, isNeedUseMonsterShields);
        shieldBackgroundImage.assetName = shieldBackgroundImage.imageName;
        // The tint is set before ShowImage, so it is already in place when the new sprite appears.
        shieldBackgroundImage.SetImageColor(GetShieldBackgroundColor(avatarData, isGuardian));
        shieldBackgroundImage.ShowImage (delegate
        {
            // The background is scaled to 2.78 times imageSize, for example 2.78 with the default
            // 1.0.
            shieldBackgroundImage.SetImageSize (imageSize * 2.78f);
            if (isLeftSide)
            {
                shieldBackgroundImage.ImageComponent.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, 0.0f));
            }
            else
            {
                shieldBackgroundImage.ImageComponent.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 180.0f, 0.0f));
            }
        });
    }
    else
    {
        // The sprite stays, but the tint is recomputed because avatarData or isGuardian may have
        // changed since the last call.
        shieldBackgroundImage.SetImageColor(GetShieldBackgroundColor(avatarData, isGuardian));
    }

    // This is set once all requests are issued rather than from the callbacks, so the next call
    // compares names even if an earlier load has not finished.
    isFirstUpdateSuccess = true;
  }

  #region Global Statics
  /// <summary>
  /// Non-monster shields are numbered from titleId - 1 and monster shields from titleId itself. For
  /// example, titleId 3 gives "title_shield_2_background", or "title_monster_shield_3_background"
  /// when isMonsterShield is set.
  /// </summary>
  public static string GetShieldBackgroundSpriteName (int titleId, bool isMonsterShield = false)
  {
    return "title_" + (isMonsterShield ? "monster_" : string.Empty) + "shield_" + (titleId - (isMonsterShield ? 0 : 1))+ "_background";
  }

  public static string GetShieldSpriteName(int titleId, bool isMonsterShield = false)
  {
      // Same naming as the background without the suffix: titleId 1 gives "title_shield_0", and a
      // monster titleId 1 gives "title_monster_shield_1".
      return "title_" + (isMonsterShield ? "monster_" : string.Empty) + "shield_" + (titleId - (isMonsterShield ? 0 : 1));
  }

  /// <summary>
  /// Checks run in a fixed order, isGuardian first and then type, and the color starts as white so
  /// any case that is not matched returns white.
  /// </summary>
  public static Color GetShieldBackgroundColor(AvatarData avatarData, bool isGuardian = false)
  {
    Color bgCol = Color.white;
    if (isGuardian)
    {
      bgCol = Color.black;
    }
    else if (avatarData.type == AvatarData.Type.Monster)
    {
      //  id from 00 to 09
      if (avatarData.id >= 0 && avatarData.id < shieldBackColorsForMonsters.Length)
      {
        bgCol = shieldBackColorsForMonsters[avatarData.id];
      }
      else
      {
        // A monster id outside 0-9 logs an error and keeps the white default.
        Debug.LogError("monster shield color out of range");
      }
    }
    else if (avatarData.type == AvatarData.Type.Female)
    {
      // A Female id of 20 or more keeps white.
      if (avatarData.id < shieldBackColors.Length)
      {
        bgCol = shieldBackColors[avatarData.id];
      }
    }
    else if (avatarData.type == AvatarData.Type.Lord)
    {
      bgCol = new Color(163.0f / 255.0f, 111.0f / 255.0f, 6.0f / 255.0f, 255.0f / 255.0f);
    }
    else if (avatarData.type == AvatarData.Type.Default)
    {
      bgCol = new Color(222.0f / 255.0f, 181.0f / 255.0f, 122.0f / 255.0f, 255.0f / 255.0f);
    }
    else if (avatarData.id < shieldBackColors.Length)
    {
      // Reached for Male and any other type value; for example, id 5 gives shieldBackColors[5] and
      // id 25 gives white.
      bgCol = shieldBackColors[avatarData.id];
    }
    return bgCol;
  }
  #endregion

  /// <summary>
  /// Writes _IsNeedGray as 1 or 0 to each layer's material, turning the gray effect on or off for
  /// all three layers together.
  /// </summary>
  public void SetGrayMode(bool isNeedApplyGrayShader = false)
  {
    float grayShaderValue = 0.0f;
    if (isNeedApplyGrayShader)
    {
      grayShaderValue = 1.0f;
    }
    avatarImage.ImageComponent.material.SetFloat("_IsNeedGray", grayShaderValue);
    shieldImage.ImageComponent.material.SetFloat("_IsNeedGray", grayShaderValue);
    shieldBackgroundImage.ImageComponent.material.SetFloat("_IsNeedGray", grayShaderValue);
  }
}
