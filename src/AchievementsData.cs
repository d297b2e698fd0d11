/*
 * Holds the total score and stars, and saves them as JSON under the key Achievements, ignoring any
 * save error.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementsData
{
    public int TotalScore;
    public int Stars;

    public void Save()
    {
        DataAccess.Save("Achievements", JsonUtility.ToJson(this), (d, e) => { });
    }
}
