// Stand-in for CloudOnce (the achievements and leaderboards game service): nothing is sent
// anywhere; each achievement and leaderboard keeps the last value reported and logs it.
// src/ names the achievements three ways: as types of the Trollpants.CloudOnce.Achievements
// namespace, as Achievements.X and as CloudOnce.Achievements.X (the last two global, since the
// Trollpants.CloudOnce namespaces already take those names).
using System;
using UnityEngine;
using Trollpants.CloudOnce;

namespace Trollpants.CloudOnce
{
    // Each achievement is a type T deriving from Achievement<T>, so each keeps its own Progress.
    public class Achievement<T>
    {
        // The last progress reported, in percent.
        public static double Progress { get; private set; }

        public static void Increment(double progress, Action<bool> onComplete = null)
        {
            Progress = progress;
            Debug.Log("Achievement " + typeof(T).Name + ": " + progress + " %");
            onComplete?.Invoke(true);
        }
    }

    public class Leaderboard
    {
        public readonly string Name;

        // The last score submitted.
        public long LastScore { get; private set; }

        public Leaderboard(string name)
        {
            Name = name;
        }

        public void SubmitScore(long score)
        {
            LastScore = score;
            Debug.Log("Leaderboard " + Name + ": " + score);
        }
    }

    public static class Leaderboards
    {
        public static readonly Leaderboard Easy = new Leaderboard("Easy"), Normal = new Leaderboard("Normal"), Hard = new Leaderboard("Hard");
    }
}

namespace Trollpants.CloudOnce.Achievements
{
    public class Goal : Achievement<Goal> { }
    public class Area1 : Achievement<Area1> { }
    public class Area2 : Achievement<Area2> { }
    public class Area3 : Achievement<Area3> { }
}

namespace Trollpants.CloudOnce.Scores { }
namespace Trollpants.CloudOnce.Utility { }
namespace Trollpants.CloudOnce.DataStorage { }

public static class Achievements
{
    public class NewBalls : Achievement<NewBalls> { }
    public class PerfectArea1 : Achievement<PerfectArea1> { }
    public class PerfectArea2 : Achievement<PerfectArea2> { }
    public class PerfectArea3 : Achievement<PerfectArea3> { }
    public class PerfectCroissants : Achievement<PerfectCroissants> { }
    public class Marathon : Achievement<Marathon> { }
}

public static class CloudOnce
{
    public static class Achievements
    {
        public class Aggressive : Achievement<Aggressive> { }
    }
}
