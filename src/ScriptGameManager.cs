/*
 * Runs one stage. Start slides the transition image away, finds the buildings, makes one mini
 * marker for each, and starts StartGame. After 2.5 s, StartGame resets the shared statics and
 * starts Waves, which plays the stage intro and then sets m_isGameStart and starts TimeCount.
 * Update moves the selection with Space and ends the round once the time runs out or BuildCount
 * reaches zero. At that point Result scores the round and EndGame loads the next scene or the
 * game-over screen. Much of the state is public statics, shared with ScriptBuildPlayer and kept
 * across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScriptGameManager : MonoBehaviour {

    public static bool m_isGameStart;
    /// <summary>
    /// Chooses the round time, intro, star cap and next scene, and it indexes m_StageHighScore, so
    /// it must be from 0 to 4.
    /// </summary>
    public int stage_id;
    /// <summary>
    /// Static copy of stage_id, set at the end of Start, for ScriptBuildPlayer to read.
    /// </summary>
    public static int global_id;

    /// <summary>
    /// Seconds left in the round; StartGame or the A key replaces this default.
    /// </summary>
    public float m_RoundTime = 10;

    public static int m_HighScore = 0;
    public static int[] m_StageHighScore = new int[] {0,0,0,0,0};

    GameObject[] ArrPlayerBuilds;
    public int BuildSelect;
    /// <summary>
    /// Buildings neither broken nor safe; each ScriptBuildPlayer takes one off when it breaks or
    /// becomes safe.
    /// </summary>
    public static int BuildCount;
    public static int BuildBrokenCount;
    /// <summary>
    /// If true when StartGame runs, m_Score is cleared and the flag reset; otherwise the score
    /// carries over to the next stage.
    /// </summary>
    public static bool m_beginnewgame;
    public static int m_bonus;
    public static int m_totalbonus;
    public static int m_Score;

    /// <summary>
    /// The b_duration value at which a building breaks, and the base of the AnimationManager
    /// percentages.
    /// </summary>
    public static float b_durationlimit = 130;
    /// <summary>
    /// While true, arrow presses and duration increases stop, and the end condition in Update
    /// cannot fire again.
    /// </summary>
    public static bool m_RoundEnd = false;

    public static bool isGameOver;

    //Time
    public Text lbl_timeround;

    //Info
    public Transform Group_Left;
    public GameObject[] ArrPlayerBuildsMini;
    public GameObject lbl_howto;

    public Text lbl_buildleft_text;
    public Text lbl_bonus;
    public Text lbl_score;

    public GameObject cv_Result;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    public RectTransform img_changestage;

    public GameObject cv_GameOver;


    //Zombie Spawn
    public GameObject z_WindGod;
    public GameObject z_TheWind;

    public GameObject z_Godzila;

    public GameObject z_WindTonado;
    public GameObject z_WaterWave;

    public GameObject z_NyeaCat;

    void Start () {
        StartCoroutine (ChangeStage ("changein"));

        StartCoroutine("StartGame");

        ArrPlayerBuilds = GameObject.FindGameObjectsWithTag("PlayerBuilds");
        // Starting at the last index means the first Space press wraps to index 0.
        BuildSelect = ArrPlayerBuilds.Length - 1;
        BuildCount = ArrPlayerBuilds.Length;
        BuildBrokenCount = 0;

        //Instantiate Mini Builds
        for (int i = 0; i < ArrPlayerBuilds.Length; i++) {
            Instantiate (Resources.Load<GameObject> ("Prefabs/UI/minibuilding"), Group_Left);
        }
        // Mini markers are found by tag and indexed by each building's b_id.
        ArrPlayerBuildsMini = GameObject.FindGameObjectsWithTag ("PlayerBuildsMini");

        global_id = stage_id;
    }

    void Update () {

        //Condition
        if (m_RoundTime < 1 && !m_RoundEnd || BuildCount <= 0 && !m_RoundEnd) {
            // The !m_RoundEnd guards make the end run only once. The timer test uses < 1, so the
            // round ends when the label shows 0 seconds.
            m_RoundEnd = true;

            Debug.Log (BuildBrokenCount + " | " + ArrPlayerBuilds.Length);

            //Game Over
            if (BuildBrokenCount >= ArrPlayerBuilds.Length) {
                isGameOver = true;
                star1.SetActive (false);
                star2.SetActive (false);
                star3.SetActive (false);
            }

            Result ();
            StartCoroutine ("EndGame");
            return;
        }

        //Start
        if (Input.GetKeyDown (KeyCode.A)) {
            // Starts the round at once with 20 seconds, skipping the wave intro timing.
            m_isGameStart = true;
            m_bonus = 0;
            m_RoundTime = 20f;
            StartCoroutine ("TimeCount");
        }
        if (Input.GetKeyDown (KeyCode.B)) {
            StartCoroutine(ChangeStage("changeout"));
        }
        if (Input.GetKeyDown (KeyCode.C)) {
            StartCoroutine(ChangeStage("changein"));
        }

        //UpdateBuildMini
        if (Input.GetKeyDown (KeyCode.Alpha1)) {
            // Paints marker index 2 blue, so at least three markers must exist.
            UpdateBuildMini (2, Color.blue);
        }

        // The BuildCount > 0 guard means at least one building is neither broken nor safe, so both
        // search loops find a candidate.
        if (Input.GetKeyDown (KeyCode.Space) && BuildCount > 0) {
            // Wrap branch: clear the current selection and scan forward from 0.
            if (BuildSelect + 1 >= ArrPlayerBuilds.Length) {
                ArrPlayerBuilds [BuildSelect].GetComponent<ScriptBuildPlayer>().b_select = false;
                BuildSelect = 0;
                while (ArrPlayerBuilds [BuildSelect].GetComponent<ScriptBuildPlayer> ().b_broken || ArrPlayerBuilds [BuildSelect].GetComponent<ScriptBuildPlayer> ().b_safe) {
                    BuildSelect++;
                }


            } else {
                // The scan wraps with modulo. Example: with four buildings, 1 selected and 2 and 3
                // broken, it goes 2, 3, 0 and selects 0. If the current building is the only one
                // left, the scan comes back to it.
                int nextSelect = BuildSelect + 1;
                while (ArrPlayerBuilds [nextSelect].GetComponent<ScriptBuildPlayer> ().b_broken || ArrPlayerBuilds [nextSelect].GetComponent<ScriptBuildPlayer> ().b_safe) {
                    nextSelect = (nextSelect + 1) % ArrPlayerBuilds.Length;
                }

                ArrPlayerBuilds [BuildSelect].GetComponent<ScriptBuildPlayer> ().b_select = false;
                BuildSelect = nextSelect;

            }

            ArrPlayerBuilds [BuildSelect].GetComponent<ScriptBuildPlayer> ().b_select = true;
            // Setting b_color makes ScriptBuildPlayer.Update paint the selected look on its next
            // frame.
            ArrPlayerBuilds [BuildSelect].GetComponent<ScriptBuildPlayer> ().b_color = true;
        }
    }
    public void UpdateBuildMini(int buildId,Color color) {
        ArrPlayerBuildsMini [buildId].GetComponent<Image> ().color = color;
    }
    void Result() {
        // Adds up b_duration for the buildings that did not break (safe ones sit at 0 or below).
        // With n buildings the score is (n*limit - n*sum) * n*0.5*m_totalbonus. Example: n=3, sum
        // 40, best streak 2 gives (390-120)*3 = 810. A streak of 0 makes the score 0, and a sum
        // above the limit makes it negative.
        float tmp = 0;
        foreach(GameObject build in ArrPlayerBuilds) {
            if (!build.GetComponent<ScriptBuildPlayer> ().b_broken) {
                tmp += build.GetComponent<ScriptBuildPlayer> ().b_duration;
            }
        }
        tmp = (ArrPlayerBuilds.Length * b_durationlimit) - (ArrPlayerBuilds.Length * tmp);
        tmp = tmp * (ArrPlayerBuilds.Length * 0.5f * m_totalbonus);

        Debug.Log ("AStageHighScore : " + m_StageHighScore [stage_id]);
        if (tmp > m_StageHighScore [stage_id]) {
            // The int cast drops the fraction of the stage's best score.
            m_StageHighScore [stage_id] = (int)tmp;
        }
        Debug.Log ("BStageHighScore : " + m_StageHighScore [stage_id]);

        m_Score += (int)tmp;

        lbl_buildleft_text.text = "Building Left : " + (ArrPlayerBuilds.Length - BuildBrokenCount).ToString();
        lbl_bonus.text = "Bonus Multiplier : " + m_totalbonus.ToString();
        lbl_score.text = "SCORE : " + m_Score.ToString();

        // Stage 3 shows at most two stars and stage 4 at most one.
        if (stage_id == 3) {
            star3.SetActive (false);
        } else if (stage_id == 4) {
            star2.SetActive (false);
            star3.SetActive (false);
        }
    }

    /// <summary>
    /// Counts down 0.1 every 0.1 s; the label drops the fraction. It stops early once no building
    /// is left in play.
    /// </summary>
    IEnumerator TimeCount() {
        yield return new WaitForSeconds (0f);
        while (m_RoundTime > 0) {
            m_RoundTime -= 0.1f;
            lbl_timeround.text = "Time : " + (int)m_RoundTime + " Sec";
            yield return new WaitForSeconds (0.1f);
            if (BuildCount <= 0) break;
        }
    }
    /// <summary>
    /// changeout moves the image left from x=1640 by 25 per step until x is below 0, where it comes
    /// to rest at -10. changein moves it from 0 until it is past -1640. Each step waits at least
    /// one frame, so a slide takes about 66 steps.
    /// </summary>
    IEnumerator ChangeStage(string data) {
        yield return new WaitForSeconds (0f);
        
        float posX = 0;
        if (data == "changeout") {
            posX = 1500 + 140;
            do {
                img_changestage.localPosition = new Vector2 (posX, img_changestage.localPosition.y);
                posX-=25;
                yield return new WaitForSeconds (0.001f);
            } while (img_changestage.localPosition.x >= 0);
        } else if (data == "changein") {
            posX = 0;
            while (img_changestage.localPosition.x >= -(1500 + 140)) {
                img_changestage.localPosition = new Vector2 (posX, img_changestage.localPosition.y);
                posX -= 25;
                yield return new WaitForSeconds (0.001f);
            }
        }
    }
    /// <summary>
    /// Timeline: 1 s, then the result panel for 3 s, 1 s, the slide out, 2.5 s, and then game over
    /// or the next scene.
    /// </summary>
    IEnumerator EndGame() {
        m_isGameStart = false;

        yield return new WaitForSeconds (1f);
        cv_Result.SetActive (true);
        yield return new WaitForSeconds (3f);
        cv_Result.SetActive (false);

        //Change Stage
        yield return new WaitForSeconds (1f);
        StartCoroutine (ChangeStage ("changeout"));
        yield return new WaitForSeconds (2.5f);

        //Game Over
        if (isGameOver) {
            isGameOver = false;
            StartCoroutine ("GameOver");
        } else {
            // The overall high score changes only on a stage that does not end in game over.
            if (m_Score > m_HighScore)
                m_HighScore = m_Score;
            // Stages go 1, 2, 3, 4 and then MainMenu; any other stage_id loads nothing.
            if (stage_id == 1) {
                SceneManager.LoadScene ("GamePlay2");
            } else if (stage_id == 2) {
                SceneManager.LoadScene ("GamePlay3");
            } else if (stage_id == 3) {
                SceneManager.LoadScene ("GamePlay4");
            } else if (stage_id == 4) {
                SceneManager.LoadScene ("MainMenu");
            }
        }

    }

    IEnumerator StartGame() {
        // The 2.5 s wait roughly covers the slide-in started in Start before the round state is
        // reset.
        yield return new WaitForSeconds (2.5f);

        if (m_beginnewgame) {
            m_beginnewgame = false;
            m_Score = 0;
        }

        m_bonus = 0;
        m_totalbonus = 0;
        // Stage 1 is matched only by this first if; the chain below covers stages 2 to 4.
        if (stage_id == 1) {
            m_RoundTime = 20f;
        }
        if (stage_id == 2) {
            m_RoundTime = 20f;
        } else if (stage_id == 3) {
            m_RoundTime = 23;
        }else if(stage_id == 4) {
            m_RoundTime = 20;
        }
        m_RoundEnd = false;
        isGameOver = false;
        StartCoroutine ("Waves");
    }
    /// <summary>
    /// Shows the game-over panel for 2 s and then returns to MainMenu.
    /// </summary>
    IEnumerator GameOver() {
        yield return new WaitForSeconds(0f);
        yield return new WaitForSeconds (1f);
        cv_GameOver.SetActive (true);
        yield return new WaitForSeconds (2f);
        SceneManager.LoadScene ("MainMenu");
    }
    /// <summary>
    /// Each stage plays its intro and then sets m_isGameStart, which releases the waiting
    /// ScriptBuildPlayer coroutines, and starts TimeCount. That happens about 10 s in for stage 1,
    /// 3 s for stage 2, 11.2 s for stage 3 and 6 s for stage 4.
    /// </summary>
    IEnumerator Waves() {
        //Stage 1
        if (stage_id == 1) {
            yield return new WaitForSeconds (3);
            lbl_howto.SetActive (false);
            z_WindGod.SetActive (true);
            yield return new WaitForSeconds (1);
            GameObject.FindGameObjectWithTag ("sfx_WindGodAppear").GetComponent<AudioSource> ().Play ();
            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_WindGodSay").GetComponent<AudioSource> ().Play ();
            yield return new WaitForSeconds (4.0f);
            z_TheWind.SetActive (true);
            GameObject.FindGameObjectWithTag ("sfx_WindGodAppear").GetComponent<AudioSource> ().Stop ();
            yield return new WaitForSeconds (0.5f);
            GameObject.FindGameObjectWithTag ("sfx_WindGodBGM").GetComponent<AudioSource> ().Play ();
            m_isGameStart = true;
            StartCoroutine ("TimeCount");
            yield return new WaitForSeconds (0.5f);
            z_WindTonado.SetActive (true);
        }

        //Stage 2
        if (stage_id == 2) {
            yield return new WaitForSeconds (3);

            z_WaterWave.SetActive (true);
            GameObject.FindGameObjectWithTag ("sfx_WaterWave").GetComponent<AudioSource> ().Play ();

            m_isGameStart = true;
            StartCoroutine ("TimeCount");
            yield return new WaitForSeconds (0.5f);
        }
        //Stage 3
        else if (stage_id == 3) {
            yield return new WaitForSeconds (3f);

            z_Godzila.SetActive (true);
            z_Godzila.GetComponent<Animator> ().Play ("Godzila_Walk");
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (2f);

            GameObject.FindGameObjectWithTag ("sfx_GodzilaRoar").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (0.2f);

            m_isGameStart = true;
            StartCoroutine ("TimeCount");
            yield return new WaitForSeconds (0.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaBGM").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (4.8f);

            // After the timer starts, stage 3 only plays timed footstep sounds and changes no
            // state.
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (2.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();


            yield return new WaitForSeconds (2.8f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);
            GameObject.FindGameObjectWithTag ("sfx_GodzilaWalk").GetComponent<AudioSource> ().Play ();


        }
        //Stage 4
        else if (stage_id == 4) {
            yield return new WaitForSeconds (3);

            // Stage 4 activates its spawn and plays two sound effects, one starting 1.5 s after
            // the other, with background music in between.
            z_NyeaCat.SetActive (true);
            GameObject.FindGameObjectWithTag ("sfx_NyeaEffect_one").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);

            GameObject.FindGameObjectWithTag ("sfx_NyeaBGM").GetComponent<AudioSource> ().Play ();

            yield return new WaitForSeconds (1.5f);

            GameObject.FindGameObjectWithTag ("sfx_NyeaEffect").GetComponent<AudioSource> ().Play ();

            m_isGameStart = true;
            StartCoroutine ("TimeCount");
            yield return new WaitForSeconds (0.5f);
        }


    }
        
}
