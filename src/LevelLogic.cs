/*
 * Runs one level scene: Start applies quality settings, finds the music sources, gives opponents
 * their nation, zeroes the per-level counters and logs a level-start event. Scored switches to the
 * goal music, stops every player's input, logs completion stats and, outside a duel, starts a
 * three-second countdown. Update runs that countdown. When it ends, Update saves progress to
 * Global.Storage, credits area achievements and loads the map, or the scene selector for test
 * levels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Trollpants.CloudOnce.Achievements;

public class LevelLogic : MonoBehaviour {

    GameObject Music;
    AudioSource mainMusic, scoreMusic;
    private float countDown;
    public Text GoalText;
    
	void Start () {
        // A QualityLevel of -1 is the SetDefaults value for "never chosen", so the project's
        // current quality is kept.
        if (Global.Storage.QualityLevel != -1)
        {
            QualitySettings.SetQualityLevel(Global.Storage.QualityLevel, true);
        }
        gameObject.AddComponent<QualityAdaption>();
        countDown = 0;
        Music = GameObject.Find("Music");
        // Sources are told apart by clip name. Names containing "Music" or "Freestyle" become the
        // main track, and a clip named exactly "Scored" becomes the goal jingle. If several clips
        // match, the last one wins.
        AudioSource[] m = Music.GetComponents<AudioSource>();
        foreach(AudioSource s in m)
        {
            if (s.clip.name.Contains("Music") || s.clip.name.Contains("Freestyle"))
            {
                mainMusic = s;
            }
            else if (s.clip.name == "Scored")
            {
                scoreMusic = s;
            }
        }
        // Only non-duel levels get an AI opponent. A CurrentOpponent of -1, set when Global
        // starts, means none has been drawn yet, so one is picked before NationCodes is indexed.
        if (FindObjectOfType<SoccerDuel>() == null)
        {
            if (Global.CurrentOpponent == -1)
            {
                Global.SetNewOpponent();
            }
            GameObject[] opponents = GameObject.FindGameObjectsWithTag("Opponent");
            foreach (GameObject go in opponents)
            {
                go.GetComponent<AIPlayer>().AcceptInput = true;
                go.GetComponent<AIPlayer>().SetNation(Global.NationCodes[Global.CurrentOpponent]);

            }   
        }

        GameObject refObj = GameObject.Find("Referee");
        if (refObj != null)
        {
            refObj.GetComponent<Referee>().Reset();
        }
        Global.NumberOfRefills = 0;
        Global.NumberOfRestarts = 0;
        Global.NumberOfDeaths = 0;

        Analytics.CustomEvent("Level Start", new Dictionary<string, object>()
                              {
                                  { "levelId", Global.CurrentLevel },
                                  { "levelName", SceneManager.GetActiveScene().name },
                                  { "nation", Global.NationCodes[Global.Storage.PlayNation] }
                              });


        if (GoogleAnalyticsV4.instance)
        {
            GoogleAnalyticsV4.instance.LogScreen("Level" + Global.CurrentLevel);
        }

        if (GoogleAnalyticsV4.instance)
        {
            GoogleAnalyticsV4.instance.LogEvent("Nation", "Level" + Global.CurrentLevel, Global.NationCodes[Global.Storage.PlayNation], 1);
        }

    }

    void Scored()
    {
        mainMusic.Stop();
        scoreMusic.Play();
        Analytics.CustomEvent("Level Finished", new Dictionary<string, object>()
                              { //Game success ratio per level
                                  { "levelId", Global.CurrentLevel },
                                  { "levelName", SceneManager.GetActiveScene().name },
                                  { "time", Time.timeSinceLevelLoad },
                                  { "refills", Global.NumberOfRefills },
                                  { "restarts", Global.NumberOfRestarts },
                                  { "deaths", Global.NumberOfDeaths }
                              });

        if (GoogleAnalyticsV4.instance)
        {
            GoogleAnalyticsV4.instance.LogTiming(new TimingHitBuilder().SetTimingCategory("Progress")
                .SetTimingInterval((long)(Time.timeSinceLevelLoad*1000f)).SetTimingName("Level" + Global.CurrentLevel)
                .SetTimingLabel("Finished")
                .SetCustomMetric(1, Global.NumberOfRefills.ToString())
                .SetCustomMetric(2, Global.NumberOfDeaths.ToString())
                .SetCustomMetric(3, Global.NumberOfRestarts.ToString()));
        }

        SoccerPlayer[] players = FindObjectsOfType<SoccerPlayer>();
        foreach (SoccerPlayer p in players)
        {
            p.AcceptInput = false;
        }
        if (SoccerDuel.instance == null)
        {
            // Zero means no transition is pending. In a duel the countdown is never started, so
            // Update does not leave the scene.
            countDown = 3f;
        }

        if (!Global.Storage.AchGoal)
        {
            // The flag is saved before the increment, so Goal is credited once per saved profile.
            Global.Storage.AchGoal = true;
            Global.CommitStorage();
            Goal.Increment(100);
        }
    }

    void Update()
    {
        if (countDown > 0)
        {
            countDown -= Time.deltaTime;
            if (countDown <= 0)
            {
                if (SceneManager.GetActiveScene().name.StartsWith("TestLevel"))
                {
                    SceneManager.LoadScene("SceneSelector");
                }
                else
                {
                    Global.Storage.LastLevelPlayed = Global.CurrentLevel;
                    // Achievements only advance when a new highest level is reached. Replaying an
                    // old level changes only LastLevelPlayed.
                    if (Global.Storage.HighestLevelPlayed < Global.CurrentLevel)
                    {
                        Global.Storage.HighestLevelPlayed = Global.CurrentLevel;
                        //Achievements
                        if(Global.CurrentLevel <= 7)
                        {
                            // Progress is the level's place within its area as a percentage. For
                            // example, level 10 gives (10-7)/0.07 ≈ 42.9, and each area's last
                            // level (7, 14 or 22) gives 100. Levels above 22 add nothing.
                            Area1.Increment(Global.CurrentLevel / 0.07);
                        }
                        else if (Global.CurrentLevel <= 14)
                        {
                            Area2.Increment((Global.CurrentLevel-7) / 0.07);
                        }
                        else if (Global.CurrentLevel <= 22)
                        {
                            Area3.Increment((Global.CurrentLevel-14) / 0.08);
                        }
                        
                    }
                    // Storage is committed before the scene load, so the new progress is saved
                    // first.
                    Global.CommitStorage();
                    SceneManager.LoadScene("Map");
                }
            }
        }
    }
}
