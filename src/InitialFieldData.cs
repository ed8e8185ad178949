/*
 * Holds two fixed per-level tables for the normal levels and hands them out by level number. One
 * table lists template ids from 0 to 6 for each level, with repeats allowed. The other lists
 * Vector2 points, exactly two per template entry, with x in 0 to 22 and y in 0 to 32. Both tables
 * are built once when the instance is constructed and are not changed by this class afterwards.
 * The three getters shift the incoming level number by LevelSelect.endlessLevelsNum, so callers
 * pass the global level number, and they return the stored lists themselves.
 */
using System.Collections;
using UnityEngine;

public class InitialFieldData : MonoBehaviour
{
    /// <summary>
    /// One ArrayList of boxed int template ids per normal level; an empty list means the level has
    /// no templates. The same id can appear several times, as at index 15 with four 6s.
    /// </summary>
    ArrayList[] infoAboutTemplates;
    /// <summary>
    /// One ArrayList of boxed Vector2 points per normal level. Its count is always twice the
    /// matching infoAboutTemplates count; for example, index 3 has 4 ids and 8 points. In every
    /// level each consecutive pair (points 0 and 1, 2 and 3, and so on) has the first point no
    /// greater than the second in both x and y.
    /// </summary>
    ArrayList[] templatesCoords;
    /// <summary>
    /// Fills both tables for indices 0 to 39. LevelSelect.normalLevelsNum must be at least 40, or
    /// the first out-of-range assignment throws IndexOutOfRangeException. If it is larger, the
    /// extra slots stay null.
    /// </summary>
    public InitialFieldData()
    {
        infoAboutTemplates = new ArrayList[LevelSelect.normalLevelsNum];

        infoAboutTemplates[0] = new ArrayList();
        infoAboutTemplates[1] = new ArrayList() { 1 };
        // Index 2 is built with Add instead of a collection initializer, which gives the same
        // single-entry list.
        ArrayList t = new ArrayList();
        t.Add(6);
        infoAboutTemplates[2] = t;
        infoAboutTemplates[3] = new ArrayList { 2, 3, 4, 5};
        infoAboutTemplates[4] = new ArrayList { 0 };
        infoAboutTemplates[5] = new ArrayList();
        infoAboutTemplates[6] = new ArrayList { 0, 0};
        infoAboutTemplates[7] = new ArrayList { 3, 2, 4, 5, 6 };
        infoAboutTemplates[8] = new ArrayList { 1 };
        infoAboutTemplates[9] = new ArrayList();
        infoAboutTemplates[10] = new ArrayList { 1, 1 };
        infoAboutTemplates[11] = new ArrayList { 0 };
        infoAboutTemplates[12] = new ArrayList { 0, 0 };
        infoAboutTemplates[13] = new ArrayList();
        infoAboutTemplates[14] = new ArrayList { 1, 1 };
        infoAboutTemplates[15] = new ArrayList { 6, 6, 6, 6 };
        infoAboutTemplates[16] = new ArrayList { 1, 1, 1, 1 };
        infoAboutTemplates[17] = new ArrayList { 1, 1 };
        infoAboutTemplates[18] = new ArrayList { 6, 6 };
        infoAboutTemplates[19] = new ArrayList();
        infoAboutTemplates[20] = new ArrayList { 1, 1, 1 };
        infoAboutTemplates[21] = new ArrayList { 1, 3, 4 };
        infoAboutTemplates[22] = new ArrayList { 0, 0 };
        infoAboutTemplates[23] = new ArrayList { 0, 0, 6, 6 };
        infoAboutTemplates[24] = new ArrayList { 0 };
        infoAboutTemplates[25] = new ArrayList { 4, 5, 3, 2 };
        infoAboutTemplates[26] = new ArrayList { 1, 1, 6 };
        infoAboutTemplates[27] = new ArrayList { 1, 4, 2 };
        infoAboutTemplates[28] = new ArrayList { 0, 0, 6 };
        infoAboutTemplates[29] = new ArrayList { 1 };
        infoAboutTemplates[30] = new ArrayList { 0, 0 };
        infoAboutTemplates[31] = new ArrayList { 3, 5 };
        infoAboutTemplates[32] = new ArrayList { 1, 1, 6 };
        infoAboutTemplates[33] = new ArrayList { 5, 2 };
        infoAboutTemplates[34] = new ArrayList { 1, 1 };
        infoAboutTemplates[35] = new ArrayList { 0, 0, 0 };
        infoAboutTemplates[36] = new ArrayList { 6, 6 };
        infoAboutTemplates[37] = new ArrayList { 2, 3, 5 };
        infoAboutTemplates[38] = new ArrayList { 1 };
        infoAboutTemplates[39] = new ArrayList { 0 };

        // Points are filled in the same index order as the template ids, so the two tables line up
        // level by level.
        templatesCoords = new ArrayList[LevelSelect.normalLevelsNum];
        templatesCoords[0]= new ArrayList();
        // A fresh ArrayList is assigned to t before each level is filled. Reusing the old instance
        // would make several levels share, and overwrite, one list.
        t = new ArrayList();
        t.Add(new Vector2(8, 12));
        t.Add(new Vector2(14, 20));
        templatesCoords[1] = t;
        t = new ArrayList();
        t.Add(new Vector2(8, 12));
        t.Add(new Vector2(16, 20));
        templatesCoords[2] = t;
        t = new ArrayList();
        // Index 3 places its four pairs near the corners of the 0–22 by 0–32 range: (0,0)-(5,5),
        // (17,0)-(22,5), (17,27)-(22,32) and (0,27)-(5,32).
        t.Add(new Vector2(0, 0));
        t.Add(new Vector2(5, 5));
        t.Add(new Vector2(17, 0));
        t.Add(new Vector2(22, 5));
        t.Add(new Vector2(17, 27));
        t.Add(new Vector2(22, 32));
        t.Add(new Vector2(0, 27));
        t.Add(new Vector2(5, 32));
        templatesCoords[3] = t;
        t = new ArrayList();
        t.Add(new Vector2(0, 11));
        t.Add(new Vector2(6, 21));
        templatesCoords[4] = t;
        templatesCoords[5] = new ArrayList();
        t = new ArrayList();
        t.Add(new Vector2(8, 4));
        t.Add(new Vector2(14, 8));
        t.Add(new Vector2(9, 22));
        t.Add(new Vector2(13, 28));
        templatesCoords[6] = t;
        t = new ArrayList();
        t.Add(new Vector2(8, 0));
        t.Add(new Vector2(11, 3));
        t.Add(new Vector2(11, 0));
        t.Add(new Vector2(14, 3));
        t.Add(new Vector2(8, 29));
        t.Add(new Vector2(11, 32));
        t.Add(new Vector2(11, 29));
        t.Add(new Vector2(14, 32));
        t.Add(new Vector2(8, 13));
        t.Add(new Vector2(14, 19));
        templatesCoords[7] = t;
        t = new ArrayList();
        t.Add(new Vector2(10, 4));
        t.Add(new Vector2(12, 28));
        templatesCoords[8] = t;
        templatesCoords[9] = new ArrayList();
        t = new ArrayList();
        t.Add(new Vector2(8, 2));
        t.Add(new Vector2(14, 4));
        t.Add(new Vector2(8, 28));
        t.Add(new Vector2(14, 30));
        templatesCoords[10] = t;
        t = new ArrayList();
        t.Add(new Vector2(3, 8));
        t.Add(new Vector2(10, 24));
        templatesCoords[11] = t;
        t = new ArrayList();
        t.Add(new Vector2(3, 4));
        t.Add(new Vector2(8, 12));
        t.Add(new Vector2(14, 20));
        t.Add(new Vector2(19, 28));
        templatesCoords[12] = t;
        templatesCoords[13] = new ArrayList();
        t = new ArrayList();
        t.Add(new Vector2(3, 3));
        t.Add(new Vector2(3, 29));
        t.Add(new Vector2(19, 3));
        t.Add(new Vector2(19, 29));
        templatesCoords[14] = t;
        t = new ArrayList();
        t.Add(new Vector2(3, 10));
        t.Add(new Vector2(9, 16));
        t.Add(new Vector2(6, 7));
        t.Add(new Vector2(12, 13));
        t.Add(new Vector2(10, 19));
        t.Add(new Vector2(16, 25));
        t.Add(new Vector2(13, 16));
        t.Add(new Vector2(19, 22));
        templatesCoords[15] = t;
        t = new ArrayList();
        t.Add(new Vector2(4, 4));
        t.Add(new Vector2(6, 6));
        t.Add(new Vector2(16, 4));
        t.Add(new Vector2(18, 6));
        t.Add(new Vector2(4, 26));
        t.Add(new Vector2(6, 28));
        t.Add(new Vector2(16, 26));
        t.Add(new Vector2(18, 28));
        templatesCoords[16] = t;
        t = new ArrayList();
        t.Add(new Vector2(0, 10));
        t.Add(new Vector2(11, 11));
        t.Add(new Vector2(10, 0));
        t.Add(new Vector2(11, 9));
        templatesCoords[17] = t;
        t = new ArrayList();
        t.Add(new Vector2(8, 5));
        t.Add(new Vector2(14, 11));
        t.Add(new Vector2(8, 21));
        t.Add(new Vector2(14, 27));
        templatesCoords[18] = t;
        templatesCoords[19] = new ArrayList();
        t = new ArrayList();
        t.Add(new Vector2(12, 3));
        t.Add(new Vector2(22, 4));
        t.Add(new Vector2(0, 15));
        t.Add(new Vector2(10, 17));
        t.Add(new Vector2(12, 28));
        t.Add(new Vector2(22, 29));
        templatesCoords[20] = t;
        t = new ArrayList();
        t.Add(new Vector2(16, 16));
        t.Add(new Vector2(22, 16));
        t.Add(new Vector2(7, 16));
        t.Add(new Vector2(15, 24));
        t.Add(new Vector2(7, 8));
        t.Add(new Vector2(15, 16));
        templatesCoords[21] = t;
        t = new ArrayList();
        t.Add(new Vector2(5, 5));
        t.Add(new Vector2(9, 10));
        t.Add(new Vector2(13, 22));
        t.Add(new Vector2(17, 27));
        templatesCoords[22] = t;
        t = new ArrayList();
        t.Add(new Vector2(0, 14));
        t.Add(new Vector2(6, 18));
        t.Add(new Vector2(16, 14));
        t.Add(new Vector2(22, 18));
        t.Add(new Vector2(5, 14));
        t.Add(new Vector2(9, 18));
        t.Add(new Vector2(13, 14));
        t.Add(new Vector2(17, 18));
        templatesCoords[23] = t;
        t = new ArrayList();
        t.Add(new Vector2(14, 0));
        t.Add(new Vector2(22, 8));
        templatesCoords[24] = t;
        t = new ArrayList();
        t.Add(new Vector2(2, 7));
        t.Add(new Vector2(6, 11));
        t.Add(new Vector2(16, 7));
        t.Add(new Vector2(20, 11));
        t.Add(new Vector2(2, 21));
        t.Add(new Vector2(6, 25));
        t.Add(new Vector2(16, 21));
        t.Add(new Vector2(20, 25));
        templatesCoords[25] = t;
        t = new ArrayList();
        // Some pairs are flat in one axis, such as (11,0)-(11,32) here, which spans the full y
        // range at a single x.
        t.Add(new Vector2(11, 0));
        t.Add(new Vector2(11, 32));
        t.Add(new Vector2(0, 16));
        t.Add(new Vector2(22, 16));
        t.Add(new Vector2(7, 12));
        t.Add(new Vector2(15, 20));
        templatesCoords[26] = t;
        t = new ArrayList();
        t.Add(new Vector2(11, 3));
        t.Add(new Vector2(11, 29));
        t.Add(new Vector2(5, 11));
        t.Add(new Vector2(10, 16));
        t.Add(new Vector2(12, 16));
        t.Add(new Vector2(17, 21));
        templatesCoords[27] = t;
        t = new ArrayList();
        t.Add(new Vector2(2, 2));
        t.Add(new Vector2(20, 30));
        t.Add(new Vector2(3, 3));
        t.Add(new Vector2(19, 29));
        t.Add(new Vector2(7, 12));
        t.Add(new Vector2(15, 20));
        templatesCoords[28] = t;
        t = new ArrayList();
        t.Add(new Vector2(9, 14));
        t.Add(new Vector2(13, 18));
        templatesCoords[29] = t;
        t = new ArrayList();
        t.Add(new Vector2(3, 4));
        t.Add(new Vector2(7, 11));
        t.Add(new Vector2(3, 21));
        t.Add(new Vector2(7, 28));
        templatesCoords[30] = t;
        t = new ArrayList();
        t.Add(new Vector2(15, 0));
        t.Add(new Vector2(22, 7));
        t.Add(new Vector2(0, 25));
        t.Add(new Vector2(7, 32));
        templatesCoords[31] = t;
        t = new ArrayList();
        t.Add(new Vector2(8, 0));
        t.Add(new Vector2(8, 32));
        t.Add(new Vector2(14, 0));
        t.Add(new Vector2(14, 32));
        t.Add(new Vector2(8, 13));
        t.Add(new Vector2(14, 19));
        templatesCoords[32] = t;
        t = new ArrayList();
        t.Add(new Vector2(0, 10));
        t.Add(new Vector2(6, 16));
        t.Add(new Vector2(0, 16));
        t.Add(new Vector2(6, 22));
        templatesCoords[33] = t;
        t = new ArrayList();
        t.Add(new Vector2(7, 0));
        t.Add(new Vector2(7, 32));
        t.Add(new Vector2(15, 0));
        t.Add(new Vector2(15, 32));
        templatesCoords[34] = t;
        t = new ArrayList();
        t.Add(new Vector2(2, 3));
        t.Add(new Vector2(20, 29));
        t.Add(new Vector2(6, 7));
        t.Add(new Vector2(16, 25));
        t.Add(new Vector2(9, 10));
        t.Add(new Vector2(13, 22));
        templatesCoords[35] = t;
        t = new ArrayList();
        t.Add(new Vector2(0, 11));
        t.Add(new Vector2(10, 21));
        t.Add(new Vector2(12, 11));
        t.Add(new Vector2(22, 21));
        templatesCoords[36] = t;
        t = new ArrayList();
        t.Add(new Vector2(11, 16));
        t.Add(new Vector2(15, 20));
        t.Add(new Vector2(7, 16));
        t.Add(new Vector2(10, 19));
        t.Add(new Vector2(11, 12));
        t.Add(new Vector2(14, 15));
        templatesCoords[37] = t;
        t = new ArrayList();
        t.Add(new Vector2(16, 0));
        t.Add(new Vector2(17, 32));
        templatesCoords[38] = t;
        t = new ArrayList();
        t.Add(new Vector2(8, 11));
        t.Add(new Vector2(14, 21));
        templatesCoords[39] = t;
    }

    /// <summary>
    /// Returns how many template entries the level has, counting repeats. Writing endlessLevelsNum
    /// as E, level E+7 maps to index 7 and returns 5. A level below E gives a negative index and
    /// throws IndexOutOfRangeException, and a slot left null throws NullReferenceException.
    /// </summary>
    public int getNumberOfTemplates(int level)
    {        
        ArrayList templates = infoAboutTemplates[level - LevelSelect.endlessLevelsNum];
        
        return templates.Count;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so adding or removing entries through the result
    /// changes what later calls see. Entries are boxed ints and must be cast back by the caller.
    /// </summary>
    public ArrayList getTemplates (int level)
    {
        return infoAboutTemplates[level - LevelSelect.endlessLevelsNum];
    }

    /// <summary>
    /// Uses the same indexing as getTemplates. The returned list holds boxed Vector2 values, two
    /// per template entry, and is also the stored list rather than a copy.
    /// </summary>
    public ArrayList getCoordsOfTemplates (int level)
    {
        return templatesCoords[level - LevelSelect.endlessLevelsNum];
    }
}
