/*
 * Holds a clan flag's settings: a stripe count, up to seven stripe color indices, a symbol and the
 * symbol's color index, each index pointing into the shared colorList. A flag can be built from
 * defaults, randomly, from a server dictionary or by copying another flag, and JsonData writes it
 * out as a JSON string. ClanFlagComponent reads these fields to draw the flag.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ClanFlagData
{
    #region STRUCTS && ENUMS
    public enum SymbolType
    {
    none = 0, //нет символа
    /// <summary>
    /// лилия
    /// (lily)
    /// </summary>
    lily = 1,
    /// <summary>
    /// звезда
    /// (star)
    /// </summary>
    star = 2,
    /// <summary>
    /// полумесяц
    /// (half_moon)
    /// </summary>
    moon = 3,
    /// <summary>
    /// крест
    /// (cross)
    /// </summary>
    cross = 4,
    /// <summary>
    /// звезда давида
    /// (judas_star)
    /// </summary>
    judas = 5,
    }

    #endregion

    #region Statics
    /// <summary>
    /// Matches the seven _Color slots that ClanFlagComponent writes to the stripe shader.
    /// </summary>
    public const int maxStripesCount = 7;
    #endregion
    #region PUBLIC VARS
    public SymbolType symbol;
    public int symbolColorId;

    public int stripeCount = 1;
    /// <summary>
    /// Each entry is an index into colorList, from 0 to 9.
    /// </summary>
    public int[] stripeColorIds = new int[maxStripesCount]; //цвета полос флага

    public static readonly Color[] colorList = new Color[]
        {
      new Color(250.0f / 255.0f, 128.0f / 255.0f, 153.0f / 255.0f),          // 0 - jin
      new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f),          // 1 - ak
      new Color(39.0f / 255.0f, 39.0f / 255.0f, 39.0f / 255.0f),            // 2 - kara
      new Color(181.0f / 255.0f, 18.0f / 255.0f, 19.0f / 255.0f),          // 3 - kyzyl
      new Color(255.0f / 255.0f, 100.0f / 255.0f, 0.0f / 255.0f),          // 4 - kyzgylt ym
      new Color(233.0f / 255.0f, 215.0f / 255.0f, 70.0f / 255.0f),          // 5 - sary
      new Color(17.0f / 255.0f, 133.0f / 255.0f, 26.0f / 255.0f),          // 6 - jashyl
      new Color(0.0f / 255.0f, 175.0f / 255.0f, 196.0f / 255.0f),          // 7 - kök
      new Color(0.0f / 255.0f, 40.0f / 255.0f, 100.0f / 255.0f),          // 8 - kook
      new Color(112.0f / 255.0f, 0.0f / 255.0f, 164.0f / 255.0f),            // 9 - kyz kok
        };
    #endregion

    #region Class functions
    /// <summary>
    /// Produces a one-stripe flag with no symbol, filling every slot with one random color.
    /// Random.Range with int bounds excludes the upper bound, so the color is 0 to 9. Returns this
    /// so the call can be chained after construction.
    /// </summary>
    public ClanFlagData SetRandomParams()
    {
        stripeCount = 1;
        int color = Random.Range(0, colorList.Length);
        for (int i = 0; i < stripeColorIds.Length; ++i)
        {
            stripeColorIds[i] = color;
        }
        symbol = SymbolType.none;
        symbolColorId = 0;

        return this;
    }

    public ClanFlagData()
    {
    }

    public ClanFlagData(IDictionary flagParams)
    {
        // A null dictionary leaves the field defaults: one stripe, no symbol and every color 0.
        if (flagParams != null)
        {
            // Numbers must arrive boxed as double. "color_ids" is optional, and any slot it does
            // not list stays 0.
            stripeCount = (int)(double)flagParams["stripes"];
            symbol = (SymbolType)(int)(double)flagParams["symbol"];
            symbolColorId = (int)(double)flagParams["symbol_color_id"];

            stripeColorIds = new int[maxStripesCount];
            if (flagParams.Contains("color_ids"))
            {
                IList ids = (IList)flagParams["color_ids"];
                for (int i = 0; i < ids.Count; ++i)
                {
                    stripeColorIds[i] = (int)(double)ids[i];
                }
            }
        }
    }

    public ClanFlagData(ClanFlagData sourceFlag)
    {
        // Copies values into this flag's own array rather than sharing the source array, taking at
        // most seven entries.
        stripeCount = sourceFlag.stripeCount;

        symbol = sourceFlag.symbol;
        symbolColorId = sourceFlag.symbolColorId;

        for (int i = 0; i < maxStripesCount && i < sourceFlag.stripeColorIds.Length; ++i)
        {
            stripeColorIds[i] = sourceFlag.stripeColorIds[i];
        }
    }

    /// <summary>
    /// Every value is written as a string, and stripe colors go under keys c0 to c6, one per slot;
    /// for example, stripeColorIds[0] of 3 gives "c0": "3". The dictionary constructor instead
    /// reads them from a "color_ids" list.
    /// </summary>
    public string JsonData()
    {
        Dictionary<string, string> flag_params = new Dictionary<string, string>();
        flag_params.Add("symbol", ((int)symbol).ToString());
        flag_params.Add("symbol_color_id", symbolColorId.ToString());
        flag_params.Add("stripes", stripeCount.ToString());
        for(int i = 0; i < stripeColorIds.Length; ++i)
        {
            flag_params.Add("c" + i, stripeColorIds[i].ToString());
        }

        return MiniJSON_dortador.jsonEncode(flag_params);
    }
    #endregion //class functions
}    //ClanFlagData
