/*
 * Static record of defeated levels that lasts across scene loads. Two parallel lists hold names
 * and points in call order, so index i of one matches index i of the other. Duplicates are kept.
 * LatestDefeat returns the last pair, or null when nothing is recorded, and TotalPoints sums every
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Progress
{
    #region Internal
    static List<string> defeatedLevels = new List<string>();
    static List<int> rewardedPoints = new List<int>();

    public class Defeat
    {
        public Defeat(string name, int points)
        {
            Name = name;
            Points = points;
        }
        public string Name { get; private set; }
        public int Points { get; private set; }
    }
    #endregion
    public static void MarkAsDefeated(string name, int points){
        defeatedLevels.Add(name);
        rewardedPoints.Add(points);
    }

    public static bool IsDefeated(string name)
    {
        return defeatedLevels.Contains(name);
    }

    public static Defeat LatestDefeat()
    {
        if (defeatedLevels.Count == 0)
        {
            return null;
        }
        return new Defeat(defeatedLevels[defeatedLevels.Count-1], rewardedPoints[rewardedPoints.Count-1]);
    }

    public static int TotalPoints()
    {
        return rewardedPoints.Sum();
    }
}
