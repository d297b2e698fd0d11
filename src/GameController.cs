/*
 * Shared game state: the achievements record, a cursor lock that hides the cursor while locked,
 * and the time since the level loaded, as whole seconds or as "mm:ss".
 */
using UnityEngine;

public static class GameController
{
    public static AchievementsData Achievements = new AchievementsData();

    public static bool CursorLocked
    {
        get { return Cursor.lockState == CursorLockMode.Locked; }
        set
        {
            Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = !value;
        }
    }

    // scaled time, so time spent paused doesn't count
    public static int GetTimeTotalSeconds()
    {
        return Mathf.FloorToInt(Time.timeSinceLevelLoad);
    }

    public static string GetFormattedTime()
    {
        int time = GetTimeTotalSeconds();
        // 125 s gives "02:05". From 100 minutes on, the minutes have three digits.
        return (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
    }
}
