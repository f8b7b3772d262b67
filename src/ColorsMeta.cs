/*
 * Builds, once, a static table of color palettes indexed as
 * modelsSet[model].skinSet[list][position].colorSet[entry], where each entry pairs an integer
 * border code with a Unity Color. InitColors fills the table; modelsSet stays null until it runs,
 * and the isColorInitialized flag makes later calls return at once. Most palettes are written out
 * once and then reused by reference: model 0's lists 1 to 3 and all of model 1 point at arrays
 * built for model 0's list 0, and the smaller models share one palette across their four lists.
 * Editing a PickerColor through one path therefore changes it everywhere that array is shared.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Holds only static data and three nested data classes; nothing shown here creates an instance of
/// ColorsMeta itself.
/// </summary>
public class ColorsMeta
{
    /// <summary>
    /// Has fourteen model slots once InitColors has run; slots 0 through 12 are filled there, and
    /// slot 13 is not assigned by InitColors, so it stays null.
    /// </summary>
    public static SkinSet[] modelsSet;

    /// <summary>
    /// Groups the palette arrays for one model slot; InitColors adds exactly four arrays to each
    /// SkinSet it creates, so list indices 0 to 3 are valid for every filled model.
    /// </summary>
    public class SkinSet
    {
        /// <summary>
        /// Array lengths differ by model: 16 for list 0 and 28 for lists 1 to 3 in models 0 and 1,
        /// 8 for model 10, and 1 elsewhere. An element stays null until InitColors assigns it a
        /// ColorSet.
        /// </summary>
        public List<ColorSet[]> skinSet;
        /// <summary>
        /// Starts with an empty list, so indexing skinSet throws until arrays have been added.
        /// </summary>
        public SkinSet()
        {
            this.skinSet = new List<ColorSet[]>();
        }
    }

    /// <summary>
    /// Wraps one palette array. Several ColorSet objects can hold the same array, so each wrapper
    /// is a separate object while the colors inside may be shared.
    /// </summary>
    public class ColorSet
    {
        /// <summary>
        /// Model 0 and model 1 palettes have seven entries, model 10's has one, and the rest have
        /// three.
        /// </summary>
        public PickerColor[] colorSet;
    }

    /// <summary>
    /// One palette entry. Both fields are public and mutable, so a change made through one array is
    /// seen by every other array or wrapper holding this same object.
    /// </summary>
    public class PickerColor
    {
        /// <summary>
        /// InitColors only ever passes 0, 1 or 2 here.
        /// </summary>
        public int borderColor;
        /// <summary>
        /// Built from 0–255 channel values divided by 255f, because Unity's Color takes floats in
        /// the 0–1 range; for example 45f / 255f is about 0.176. The three-argument constructor
        /// leaves alpha at 1.
        /// </summary>
        public Color innerColor;
        public PickerColor(int colorA, Color colorB)
        {
            this.borderColor = colorA;
            this.innerColor = colorB;
        }
    }
    /// <summary>
    /// Set at the start of a build rather than at the end, so if the build throws part way, later
    /// calls still return early and the partly filled table stays in place.
    /// </summary>
    public static bool isColorInitialized = false;
    /// <summary>
    /// Order matters here: model 0's list 0 and list 3 position 0 come first, then the lists
    /// derived from them, then the override of list 2 position 0, then model 1 copying model 0.
    /// Models 2 to 12 follow, each built only from its own data.
    /// </summary>
    public static void InitColors()
    {
        // A second build would replace every array, so returning here keeps any references callers
        // already took into modelsSet pointing at the live table.
        if (isColorInitialized)
        {
            return;
        }
        // i and j are reused by every loop below; each outer loop resets i and each inner loop
        // resets j.
        int i;
        int j;
        // Length of each of model 10's four lists and the bound of the loop that fills model 10's
        // list 0.
        int m = 8; 
        isColorInitialized = true;
        // The rest of this method fills slots 0 through 12 of this array.
        ColorsMeta.modelsSet = new ColorsMeta.SkinSet[14];
        ColorsMeta.modelsSet[0] = new ColorsMeta.SkinSet();
        // Model 0 takes one 16-element list followed by three 28-element lists. The loops below
        // read Length from these arrays, so changing a size here changes how many positions get
        // filled.
        ColorsMeta.modelsSet[0].skinSet.Add(new ColorsMeta.ColorSet[16]);
        ColorsMeta.modelsSet[0].skinSet.Add(new ColorsMeta.ColorSet[28]);
        ColorsMeta.modelsSet[0].skinSet.Add(new ColorsMeta.ColorSet[28]);
        ColorsMeta.modelsSet[0].skinSet.Add(new ColorsMeta.ColorSet[28]);
        // Positions 0 to 15 of list 0 are written out one by one below; every position in model
        // 0's other lists and in model 1 ends up pointing at one of these arrays or at list 3 or
        // list 2 position 0.
        ColorsMeta.modelsSet[0].skinSet[0][0] = new ColorsMeta.ColorSet();
        // Like every model 0 palette, this one has seven entries and ends with Color.red and
        // Color.blue, both with code 0.
        ColorsMeta.modelsSet[0].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(45f / 255f, 45f / 255f, 45f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(255f / 255f, 214f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(0f / 255f, 130f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(233f / 255f, 0f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(210f / 255f, 90f / 255f, 132f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        // Built before the loop below because, on its pass for list 2, that loop reads this array.
        // List 3 position 0 is also the only position in lists 1 to 3 that the loop never
        // overwrites.
        ColorsMeta.modelsSet[0].skinSet[3][0] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[3][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(255f / 255f, 255f / 255f, 255f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(45f / 255f, 45f / 255f, 45f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(0f / 255f, 130f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(233f / 255f, 0f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(210f / 255f, 90f / 255f, 132f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        // Positions 1 to 6 are each reused three times by the loop below, so a change to one of
        // them shows up in three positions of each of lists 1 to 3 and of the same lists in model
        // 1.
        ColorsMeta.modelsSet[0].skinSet[0][1] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][1].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, Color.white),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.black),
            new ColorsMeta.PickerColor(2, new Color(255f / 255f, 173f / 255f, 4f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(130f / 255f, 14f / 255f, 232f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][2] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][2].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(104f / 255f, 26f / 255f, 238f / 255f)),
            new ColorsMeta.PickerColor(0, Color.black),
            new ColorsMeta.PickerColor(0, new Color(233f / 255f, 0f / 255f, 32f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(135f / 255f, 214f / 255f, 37f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(0f / 255f, 189f / 255f, 174f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][3] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][3].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(0f / 255f, 0f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(2, new Color(0f / 255f, 177f / 255f, 193f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(255f / 255f, 126f / 255f, 209f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(109f / 255f, 202f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][4] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][4].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(2, new Color(0f / 255f, 93f / 255f, 184f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(0f / 255f, 0f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(169f / 255f, 11f / 255f, 67f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(55f / 255f, 150f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(229f / 255f, 164f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][5] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][5].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(184f / 255f, 184f / 255f, 184f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(0f / 255f, 150f / 255f, 125f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(144f / 255f, 231f / 255f, 27f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(201f / 255f, 40f / 255f, 236f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(221f / 255f, 167f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][6] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][6].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(54f / 255f, 96f / 255f, 107f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(189f / 255f, 7f / 255f, 41f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(125f / 255f, 184f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(169f / 255f, 22f / 255f, 130f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(193f / 255f, 139f / 255f, 9f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        // Positions 7, 8 and 9 hold equal values but each gets its own array, so editing one
        // leaves the other two as they are; the same holds for positions 10 to 12 and 13 to 15.
        ColorsMeta.modelsSet[0].skinSet[0][7] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][7].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(49f / 255f, 49f / 255f, 66f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(190f / 255f, 41f / 255f, 37f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(61f / 255f, 192f / 255f, 107f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(212f / 255f, 141f / 255f, 16f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(75f / 255f, 155f / 255f, 201f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][8] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][8].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(49f / 255f, 49f / 255f, 66f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(190f / 255f, 41f / 255f, 37f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(61f / 255f, 192f / 255f, 107f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(212f / 255f, 141f / 255f, 16f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(75f / 255f, 155f / 255f, 201f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][9] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][9].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(49f / 255f, 49f / 255f, 66f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(190f / 255f, 41f / 255f, 37f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(61f / 255f, 192f / 255f, 107f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(212f / 255f, 141f / 255f, 16f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(75f / 255f, 155f / 255f, 201f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][10] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][10].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(36f / 255f, 35f / 255f, 41f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(103f / 255f, 104f / 255f, 95f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(0f / 255f, 130f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(43f / 255f, 67f / 255f, 118f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(183f / 255f, 108f / 255f, 7f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][11] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][11].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(36f / 255f, 35f / 255f, 41f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(103f / 255f, 104f / 255f, 95f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(0f / 255f, 130f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(43f / 255f, 67f / 255f, 118f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(183f / 255f, 108f / 255f, 7f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][12] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][12].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(36f / 255f, 35f / 255f, 41f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(103f / 255f, 104f / 255f, 95f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(0f / 255f, 130f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(43f / 255f, 67f / 255f, 118f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(183f / 255f, 108f / 255f, 7f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][13] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][13].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(54f / 255f, 59f / 255f, 67f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(101f / 255f, 4f / 255f, 61f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(40f / 255f, 85f / 255f, 88f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(203f / 255f, 92f / 255f, 19f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(37f / 255f, 34f / 255f, 34f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][14] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][14].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(54f / 255f, 59f / 255f, 67f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(101f / 255f, 4f / 255f, 61f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(40f / 255f, 85f / 255f, 88f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(203f / 255f, 92f / 255f, 19f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(37f / 255f, 34f / 255f, 34f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        ColorsMeta.modelsSet[0].skinSet[0][15] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[0].skinSet[0][15].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(54f / 255f, 59f / 255f, 67f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(101f / 255f, 4f / 255f, 61f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(40f / 255f, 85f / 255f, 88f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(203f / 255f, 92f / 255f, 19f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(37f / 255f, 34f / 255f, 34f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        // Derives lists 1, 2 and 3 of model 0 from list 0. Every position gets a new ColorSet, but
        // its colorSet field points at an existing array rather than at a copy.
        for (i = 1; i < 4; i++)
        {
            // List 3 keeps the position 0 palette built earlier; lists 1 and 2 get a new wrapper
            // at position 0.
            if (i != 3)
            {
                ColorsMeta.modelsSet[0].skinSet[i][0] = new ColorsMeta.ColorSet();
                // List 2 borrows list 3's array here, but the assignment after the loop replaces
                // it with an array of its own, so this link does not last past the loop.
                if (i == 2)
                {
                    ColorsMeta.modelsSet[0].skinSet[i][0].colorSet = ColorsMeta.modelsSet[0].skinSet[3][0].colorSet;
                }
                else
                {
                    // List 1 position 0 shares list 0 position 0's array.
                    ColorsMeta.modelsSet[0].skinSet[i][0].colorSet = ColorsMeta.modelsSet[0].skinSet[0][0].colorSet;
                }
            }
            // Starts at 1 because position 0 was handled above. The bound is the array's own
            // Length, 28 for each of these lists.
            for (j = 1; j < ColorsMeta.modelsSet[0].skinSet[i].Length; j++)
            {
                ColorsMeta.modelsSet[0].skinSet[i][j] = new ColorsMeta.ColorSet();
                // Positions 1 to 18 map three at a time onto list 0 positions 1 to 6, using
                // integer division: j = 10 gives 1 + 9 / 3 = 4, and j = 18 gives 1 + 17 / 3 = 6.
                if (j < 19)
                {
                    ColorsMeta.modelsSet[0].skinSet[i][j].colorSet = ColorsMeta.modelsSet[0].skinSet[0][1 + (j - 1) / 3].colorSet;
                }
                else
                {
                    // Positions 19 to 27 map one to one onto list 0 positions 7 to 15: j = 19
                    // reads 19 - 12 = 7 and j = 27 reads 15, the last index of the 16-element list
                    // 0. If lists 1 to 3 grew past 28, j - 12 would reach 16 and index past list
                    // 0.
                    ColorsMeta.modelsSet[0].skinSet[i][j].colorSet = ColorsMeta.modelsSet[0].skinSet[0][j - 12].colorSet;
                }
            }
        }
        // Assigns a new array to list 2 position 0's own ColorSet, so list 3 position 0 keeps its
        // palette. The two palettes match except for the fifth entry's color. This must run before
        // model 1 is built so that model 1 picks up this array.
        ColorsMeta.modelsSet[0].skinSet[2][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(255f / 255f, 255f / 255f, 255f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(45f / 255f, 45f / 255f, 45f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(0f / 255f, 130f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(233f / 255f, 0f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(102f / 255f, 59f / 255f, 17f / 255f)),
            new ColorsMeta.PickerColor(0, Color.red),
            new ColorsMeta.PickerColor(0, Color.blue)
        };
        // Model 1 gets the same list sizes as model 0. The copy loop below relies on this because
        // it indexes both models with the same i and j.
        ColorsMeta.modelsSet[1] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[1].skinSet.Add(new ColorsMeta.ColorSet[16]);
        ColorsMeta.modelsSet[1].skinSet.Add(new ColorsMeta.ColorSet[28]);
        ColorsMeta.modelsSet[1].skinSet.Add(new ColorsMeta.ColorSet[28]);
        ColorsMeta.modelsSet[1].skinSet.Add(new ColorsMeta.ColorSet[28]);
        // Gives model 1 new ColorSet wrappers around model 0's arrays, so model 1 shows whatever
        // model 0 holds, including the list 2 override made just above.
        for (i = 0; i < 4; i++)
        {
            for (j = 0; j < ColorsMeta.modelsSet[1].skinSet[i].Length; j++)
            {
                ColorsMeta.modelsSet[1].skinSet[i][j] = new ColorsMeta.ColorSet();
                ColorsMeta.modelsSet[1].skinSet[i][j].colorSet = ColorsMeta.modelsSet[0].skinSet[i][j].colorSet;
            }
        }
        // Models 2 to 9, 11 and 12 follow one pattern: four one-element lists, a three-entry
        // palette at list 0, and that array reused by lists 1 to 3 unless a list is given its own.
        ColorsMeta.modelsSet[2] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[2].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[2].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[2].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[2].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[2].skinSet[0][0] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[2].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(218f / 255f, 163f / 255f, 66f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(89f / 255f, 120f / 255f, 79f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(255f / 255f, 255f / 255f, 255f / 255f))
        };
        // All four lists of model 2 share one array.
        for (i = 1; i < 4; i++)
        {
            ColorsMeta.modelsSet[2].skinSet[i][0] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[2].skinSet[i][0].colorSet = ColorsMeta.modelsSet[2].skinSet[0][0].colorSet;
        }
        ColorsMeta.modelsSet[3] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[3].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[3].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[3].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[3].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[3].skinSet[0][0] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[3].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(184f / 255f, 85f / 255f, 9f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(68f / 255f, 60f / 255f, 56f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(238f / 255f, 229f / 255f, 189f / 255f))
        };
        // Stops at 2 so that list 3 can receive a separate palette below.
        for (i = 1; i < 3; i++)
        {
            ColorsMeta.modelsSet[3].skinSet[i][0] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[3].skinSet[i][0].colorSet = ColorsMeta.modelsSet[3].skinSet[0][0].colorSet;
        }
        ColorsMeta.modelsSet[3].skinSet[3][0] = new ColorsMeta.ColorSet();
        // The codes run 2, 1, 0, the reverse of list 0's order. The first entry repeats list 0's
        // third entry, with the same code and color.
        ColorsMeta.modelsSet[3].skinSet[3][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(2, new Color(238f / 255f, 229f / 255f, 189f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(184f / 255f, 18f / 255f, 18f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(242f / 255f, 160f / 255f, 14f / 255f))
        };
        ColorsMeta.modelsSet[4] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[4].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[4].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[4].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[4].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[4].skinSet[0][0] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[4].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(2, new Color(89f / 255f, 131f / 255f, 60f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(146f / 255f, 107f / 255f, 58f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(135f / 255f, 132f / 255f, 103f / 255f))
        };
        // Same split as model 3: lists 1 and 2 share list 0's array, and list 3 gets its own
        // below.
        for (i = 1; i < 3; i++)
        {
            ColorsMeta.modelsSet[4].skinSet[i][0] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[4].skinSet[i][0].colorSet = ColorsMeta.modelsSet[4].skinSet[0][0].colorSet;
        }
        ColorsMeta.modelsSet[4].skinSet[3][0] = new ColorsMeta.ColorSet();
        // Keeps list 0's code order 2, 1, 0 with different colors.
        ColorsMeta.modelsSet[4].skinSet[3][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(2, new Color(129f / 255f, 107f / 255f, 59f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(82f / 255f, 75f / 255f, 53f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(107f / 255f, 105f / 255f, 83f / 255f))
        };
        ColorsMeta.modelsSet[5] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[5].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[5].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[5].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[5].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[5].skinSet[0][0] = new ColorsMeta.ColorSet();
        // Two entries carry code 2, so codes within one palette are not unique.
        ColorsMeta.modelsSet[5].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(2, new Color(107f / 255f, 105f / 255f, 76f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(159f / 255f, 25f / 255f, 50f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(88f / 255f, 111f / 255f, 26f / 255f))
        };
        for (i = 1; i < 3; i++)
        {
            ColorsMeta.modelsSet[5].skinSet[i][0] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[5].skinSet[i][0].colorSet = ColorsMeta.modelsSet[5].skinSet[0][0].colorSet;
        }
        ColorsMeta.modelsSet[5].skinSet[3][0] = new ColorsMeta.ColorSet();
        // The middle entry matches list 0's middle entry. The first and last entries share one
        // color but have different codes.
        ColorsMeta.modelsSet[5].skinSet[3][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(2, new Color(96f / 255f, 78f / 255f, 56f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(159f / 255f, 25f / 255f, 50f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(96f / 255f, 78f / 255f, 56f / 255f))
        };
        ColorsMeta.modelsSet[6] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[6].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[6].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[6].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[6].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[6].skinSet[0][0] = new ColorsMeta.ColorSet();
        // Every entry here uses code 0.
        ColorsMeta.modelsSet[6].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(47f / 255f, 132f / 255f, 182f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(70f / 255f, 189f / 255f, 32f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(240f / 255f, 0f / 255f, 35f / 255f))
        };
        // All four lists of model 6 share this array.
        for (i = 1; i < 4; i++)
        {
            ColorsMeta.modelsSet[6].skinSet[i][0] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[6].skinSet[i][0].colorSet = ColorsMeta.modelsSet[6].skinSet[0][0].colorSet;
        }
        ColorsMeta.modelsSet[7] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[7].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[7].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[7].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[7].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[7].skinSet[0][0] = new ColorsMeta.ColorSet();
        // The codes run 2, 1, 0, and all four lists share this array.
        ColorsMeta.modelsSet[7].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(2, new Color(107f / 255f, 172f / 255f, 23f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(66f / 255f, 85f / 255f, 54f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(153f / 255f, 154f / 255f, 41f / 255f))
        };
        for (i = 1; i < 4; i++)
        {
            ColorsMeta.modelsSet[7].skinSet[i][0] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[7].skinSet[i][0].colorSet = ColorsMeta.modelsSet[7].skinSet[0][0].colorSet;
        }
        ColorsMeta.modelsSet[8] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[8].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[8].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[8].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[8].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[8].skinSet[0][0] = new ColorsMeta.ColorSet();
        // As in model 6, every entry uses code 0, and the array is shared by all four lists.
        ColorsMeta.modelsSet[8].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(0f / 255f, 0f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(81f / 255f, 81f / 255f, 75f / 255f)),
            new ColorsMeta.PickerColor(0, new Color(208f / 255f, 203f / 255f, 186f / 255f))
        };
        for (i = 1; i < 4; i++)
        {
            ColorsMeta.modelsSet[8].skinSet[i][0] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[8].skinSet[i][0].colorSet = ColorsMeta.modelsSet[8].skinSet[0][0].colorSet;
        }
        ColorsMeta.modelsSet[9] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[9].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[9].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[9].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[9].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[9].skinSet[0][0] = new ColorsMeta.ColorSet();
        // The codes run 0, 1, 2, and all four lists share this array.
        ColorsMeta.modelsSet[9].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(46f / 255f, 79f / 255f, 94f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(51f / 255f, 53f / 255f, 56f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(161f / 255f, 138f / 255f, 81f / 255f))
        };
        for (i = 1; i < 4; i++)
        {
            ColorsMeta.modelsSet[9].skinSet[i][0] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[9].skinSet[i][0].colorSet = ColorsMeta.modelsSet[9].skinSet[0][0].colorSet;
        }
        // Model 10 uses lists of length m and a single-entry palette. All 32 positions, four lists
        // of 8, end up pointing at the same one-element array.
        ColorsMeta.modelsSet[10] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[10].skinSet.Add(new ColorsMeta.ColorSet[m]);
        ColorsMeta.modelsSet[10].skinSet.Add(new ColorsMeta.ColorSet[m]);
        ColorsMeta.modelsSet[10].skinSet.Add(new ColorsMeta.ColorSet[m]);
        ColorsMeta.modelsSet[10].skinSet.Add(new ColorsMeta.ColorSet[m]);
        ColorsMeta.modelsSet[10].skinSet[0][0] = new ColorsMeta.ColorSet();
        ColorsMeta.modelsSet[10].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(0f / 255f, 0f / 255f, 0f / 255f))
        };
        // Fills positions 1 to 7 of list 0; position 0 was set just above.
        for (i = 1; i < m; i++)
        {
            ColorsMeta.modelsSet[10].skinSet[0][i] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[10].skinSet[0][i].colorSet = ColorsMeta.modelsSet[10].skinSet[0][0].colorSet;
        }
        // Starts j at 0 because none of the positions in lists 1 to 3 were filled before this
        // loop.
        for (i = 1; i < 4; i++)
        {
            for (j = 0; j < ColorsMeta.modelsSet[10].skinSet[i].Length; j++)
            {
                ColorsMeta.modelsSet[10].skinSet[i][j] = new ColorsMeta.ColorSet();
                ColorsMeta.modelsSet[10].skinSet[i][j].colorSet = ColorsMeta.modelsSet[10].skinSet[0][0].colorSet;
            }
        }
        ColorsMeta.modelsSet[11] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[11].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[11].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[11].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[11].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[11].skinSet[0][0] = new ColorsMeta.ColorSet();
        // The codes run 0, 1, 2, and all four lists share this array.
        ColorsMeta.modelsSet[11].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(141f / 255f, 125f / 255f, 84f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(44f / 255f, 44f / 255f, 45f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(150f / 255f, 31f / 255f, 23f / 255f))
        };
        for (i = 1; i < 4; i++)
        {
            ColorsMeta.modelsSet[11].skinSet[i][0] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[11].skinSet[i][0].colorSet = ColorsMeta.modelsSet[11].skinSet[0][0].colorSet;
        }
        ColorsMeta.modelsSet[12] = new ColorsMeta.SkinSet();
        ColorsMeta.modelsSet[12].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[12].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[12].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[12].skinSet.Add(new ColorsMeta.ColorSet[1]);
        ColorsMeta.modelsSet[12].skinSet[0][0] = new ColorsMeta.ColorSet();
        // The codes run 0, 1, 2. This is the last model slot filled, so slot 13 is still
        // unassigned when the method returns.
        ColorsMeta.modelsSet[12].skinSet[0][0].colorSet = new ColorsMeta.PickerColor[]
        {
            new ColorsMeta.PickerColor(0, new Color(180f / 255f, 0f / 255f, 0f / 255f)),
            new ColorsMeta.PickerColor(1, new Color(235f / 255f, 226f / 255f, 209f / 255f)),
            new ColorsMeta.PickerColor(2, new Color(25f / 255f, 25f / 255f, 25f / 255f))
        };
        for (i = 1; i < 4; i++)
        {
            ColorsMeta.modelsSet[12].skinSet[i][0] = new ColorsMeta.ColorSet();
            ColorsMeta.modelsSet[12].skinSet[i][0].colorSet = ColorsMeta.modelsSet[12].skinSet[0][0].colorSet;
        }
    }
}
