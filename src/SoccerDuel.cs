/*
 * Runs a timed soccer match for two or four players: kickoff countdown, pause overlay, scoring,
 * clock and end-of-match results. Update works as a state machine over the SpaceToStart overlay,
 * the pause countdown and TimeLeft. Scored, called with the goal object, bumps a score and sets
 * pause to 5, so the same countdown resets positions and restarts play. Reset returns players and
 * ball to the positions recorded in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class SoccerDuel : MonoBehaviour {

	public static SoccerDuel instance;
	public GameObject Player1;
	public GameObject Player2;
	public GameObject Player3;
	public GameObject Player4;

	public GameObject Ball;
	public GameObject Scored1;
	public GameObject Scored2;
	private Referee referee;
	private Vector3 p1start, p2start, p3start, p4start;

	private Vector3 ballstart;

	public Text Score;
	private int score1, score2;

	private float goShow;
	public Text Clock;
	public GameObject Ready;
	public GameObject Go;
	public GameObject Music;
	private AudioSource mainMusic;
	private AudioSource scoreMusic;

	public GameObject SpaceToStart;
	public GameObject GameOver;

	private SoccerPlayer P1;
	private SoccerPlayer P2;
	private SoccerPlayer P3;
	private SoccerPlayer P4;

	/// <summary>
	/// Starts just above 3 so the first frames cross 3 and run Reset before the opening kickoff.
	/// </summary>
	private float pause = 3.01f;

	public float TimeLeft = 181f;

    public Text PauseText;

    private bool startGamePressed;

    /// <summary>
    /// Sets a flag that the next Update consumes like a start press.
    /// </summary>
    public void StartGame() {
        startGamePressed = true;
    }

	// Use this for initialization
	void Start () {
		instance = this;
		referee = GameObject.Find ("Referee").GetComponent<Referee> ();
		P1 = Player1.GetComponent<SoccerPlayer> ();
		P1.AcceptInput = false;
		P2 = Player2.GetComponent<SoccerPlayer> ();
		P2.AcceptInput = false;
		p1start = Player1.transform.position;
		p2start = Player2.transform.position;
		// Player4 is only read when Player3 is set, so the two extra players come as a pair.
		if (Player3 != null) {
			P3 = Player3.GetComponent<SoccerPlayer> ();
			P3.AcceptInput = false;
			P4 = Player4.GetComponent<SoccerPlayer> ();
			P4.AcceptInput = false;
			p3start = Player3.transform.position;
			p4start = Player4.transform.position;
		}
		ballstart = Ball.transform.position;

		// Any clip not named Scored becomes the main music; with several, the last one wins.
		foreach (AudioSource audio in Music.GetComponents<AudioSource>()) {
			if (audio.clip.name == "Scored") {
				scoreMusic = audio;
			} else {
				mainMusic = audio;
			}
		}


        Analytics.CustomEvent("Duel Start", new Dictionary<string, object>{
            { "nation", Global.NationCodes[Global.Storage.PlayNation] }
        });

        if (GoogleAnalyticsV4.instance)  {
			GoogleAnalyticsV4.instance.LogScreen("Duel");
		}

		if (GoogleAnalyticsV4.instance)  {
			GoogleAnalyticsV4.instance.LogEvent ("Nation", "Duel", Global.NationCodes [Global.Storage.PlayNation], 1);
		}
	}

    // Update is called once per frame
    void Update() {

        float lastpause = pause;
        if (SpaceToStart.activeSelf){
            // An AI first player starts play at once. The PauseText check counts only starts from
            // a fresh Press Start state in the Started stat, not resumes.
            if (startGamePressed || P1 is AIPlayer || (P1 as HumanPlayer).controls.Start.WasPressed || (P1 as HumanPlayer).controls.Pause.WasPressed || Input.GetButtonDown("AnyStart")) {
                Time.timeScale = 1.0f;
                SpaceToStart.SetActive(false);
                startGamePressed = false;
                if (PauseText.text != "Paused")
                    PlayerPrefs.SetInt("Started", PlayerPrefs.GetInt("Started", 0) + 1);
            }   
        }else
        if (P1 is HumanPlayer && ((P1 as HumanPlayer).controls.Start.WasPressed || (P1 as HumanPlayer).controls.Pause.WasPressed) || Input.GetButtonDown("AnyStart")) {
            // A timeScale of 0 makes deltaTime 0, which freezes both the countdown and the clock
            // until play resumes.
            Time.timeScale = 0f;
            SpaceToStart.SetActive(true);
            PauseText.text = "Paused";
        }else
        if (pause > 0f){
			pause -= Time.deltaTime;
			// After a goal, pause runs down from 5: 2 s of celebration, Reset at 3, Ready at 1.5,
			// then whistle and input at 0. The else-if chain allows one stage per frame.
			if (lastpause > 3f && pause <= 3f){
				Reset();
			}else

			if (lastpause > 1.5f && pause <= 1.5f){
				Ready.SetActive(true);
			}else

			if (pause <= 0f){
				referee.Blow ();
				AudioListener.volume = 1.0f;
				mainMusic.volume = 0.7f;
				mainMusic.Play();
				P1.AcceptInput = true;
				P2.AcceptInput = true;
				if (P3 != null) {
					P3.AcceptInput = true;
				}
				if (P4 != null) {
					P4.AcceptInput = true;
				}
				Ready.SetActive(false);
				Go.SetActive(true);
				goShow = 1f;
			}
		}else{	
			if (goShow > 0f){
				goShow -= Time.deltaTime;
				if (goShow <= 0f){
					Go.SetActive(false);
				}
			}
			// The clock only runs once the countdown is over, so it stops during goal
			// celebrations.
			if (TimeLeft > 0f){
                TimeLeft -= Time.deltaTime;
                
				if (TimeLeft <= 0f){
					TimeLeft = 0f;
					referee.Blow();
					mainMusic.Pause();
					scoreMusic.Play();
					P1.AcceptInput = false;
					P2.AcceptInput = false;
					if (P3 != null) {
						P3.AcceptInput = false;
					}
					if (P4 != null) {
						P4.AcceptInput = false;
					}
					GameOver.SetActive(true);
                    PlayerPrefs.SetInt("Ended", PlayerPrefs.GetInt("Ended", 0) + 1);

                    // The submitted score is the goal difference from the first side's view, so 3
                    // to 1 submits 2.
                    if(Global.Storage.Difficulty == 0)
                    {
                        Trollpants.CloudOnce.Leaderboards.Easy.SubmitScore(score1 - score2);
                    }else if(Global.Storage.Difficulty == 1)
                    {
                        Trollpants.CloudOnce.Leaderboards.Normal.SubmitScore(score1 - score2);
                    }
                    else if (Global.Storage.Difficulty == 2)
                    {
                        Trollpants.CloudOnce.Leaderboards.Hard.SubmitScore(score1 - score2);
                    }
                    Analytics.CustomEvent("Duel Finished", new Dictionary<string, object>{
                        { "goalsPro", score1 },
                        { "goalsAgainst", score2 }
                    });

                    if (GoogleAnalyticsV4.instance)  {
						GoogleAnalyticsV4.instance.LogEvent (new EventHitBuilder ()
							.SetEventCategory ("Duel")
							.SetEventAction ("Finished")
							.SetEventLabel ("Score")
							.SetEventValue (score1 - score2)
							.SetCustomMetric(4, score1.ToString())
							.SetCustomMetric(5, score2.ToString()));
					}				
				}
				// The small offset is added before truncating: TimeLeft 65.4 gives 65, shown as
				// 1:05, and the starting 181 first shows 3:00.
				int t = (int)(TimeLeft+.001f);
				
				Clock.text = "" + t/60 + ":" + (t%60<10?"0":"") + (t%60);
			}
		}
		// Keys 0 and 4 load the one-on-one and the 2v2 duel scenes.
		if(Input.GetKeyDown(KeyCode.Alpha0)){
			WaitSpinner.Start("LoadDuel", "Starting Duel");
			SceneManager.LoadScene("Soccer Duel");
		}else if (Input.GetKeyDown(KeyCode.Alpha4)) {
			WaitSpinner.Start ("LoadDuel", "Starting Duel");
			SceneManager.LoadScene ("Soccer Duel 2v2");
		}
	}

	public void Scored(object goal) {
		// Goals after full time are ignored. A ball in Goal1 scores for the second side, and Goal2
		// for the first.
		if (TimeLeft <= 0f)
			return;
		if(((GameObject)goal).name.Equals("Goal1"))
        {
			score2++;
			Scored2.SetActive(true);
		}
		else if (((GameObject) goal).name.Equals("Goal2"))
        {
			score1++;
			Scored1.SetActive(true);
		}		
		// Single-digit scores are padded with a space, so 3 and 12 read " 3 - 12".
		Score.text = (score1<10?" ":"") + score1 + " - " + score2 + (score2<10?" ":"");
		mainMusic.Pause();
		scoreMusic.Play();

        //Statistics Tracking
        PlayerPrefs.SetInt("Goals", PlayerPrefs.GetInt("Goals", 0) + 1);
		
		pause = 5f;
	}
	
	/// <summary>
	/// Also restores the Press Start prompt, so the next start press counts as a new start rather
	/// than a resume.
	/// </summary>
	public void Reset(){
		PauseText.text = "Press Start";
		P1.AcceptInput = false;
		P2.AcceptInput = false;
		Player1.transform.position = p1start;	
		Player2.transform.position = p2start;
		if(P3!=null){
			P3.AcceptInput = false;
			Player3.transform.position = p3start;
			Player3.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
		if(P4!=null){
			P4.AcceptInput = false;
			Player4.transform.position = p4start;
			Player4.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
		Player1.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		Player2.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		Ball.transform.position = ballstart;
		Ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		Ball.GetComponent<Rigidbody2D> ().angularVelocity = 0f;
		Ball.GetComponent<SoccerBall>().InGoal = false;
		Ball.GetComponent<SoccerBall> ().Reset ();
		Scored1.SetActive(false);
		Scored2.SetActive(false);
	}

	/// <summary>
	/// Reloads the active scene by build index, restarting the match from its initial state.
	/// </summary>
	public void Restart(){
		SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
	}

	public void Exit(){
		WaitSpinner.Start("LoadingMenu", "Loading".L());
		SceneManager.LoadSceneAsync("Main Menu");
	}
}
