using System;

[Serializable]
public class LevelData
{
    public bool Unlocked;
    public int Stars;
    public int BestTime = int.MaxValue; // seconds; int.MaxValue: no time yet
}
