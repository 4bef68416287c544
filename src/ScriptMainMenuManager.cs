/*
 * Runs a main menu by switching between three canvases: the main menu, stage select and high
 * scores. Picking a stage slides a transition image across the screen and resets the shared score
 * in ScriptGameManager. Two seconds later it loads the scene named "GamePlay" plus the stage
 * number. The high score screen reads ScriptGameManager.m_StageHighScore at indices 1 to 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScriptMainMenuManager : MonoBehaviour
{
    public GameObject cv_MainMenu;
    public GameObject cv_SelectStage;
    public GameObject cv_HighScore;
    public Text lbl_score1, lbl_score2, lbl_score3;

    //effect
    public RectTransform img_changestage;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //Coroutine
    IEnumerator ChangeStage(string data)
    {
        yield return new WaitForSeconds(0f);
        float posX = 0;
        if (data == "changeout")
        {
            posX = 1640f;
            // The loop tests the position written on the previous pass, so the image goes 1640,
            // 1615, … 15, then -10, and stops.
            while (img_changestage.localPosition.x >= 0f)
            {
                img_changestage.localPosition = new Vector2(posX, img_changestage.localPosition.y);
                posX -= 25;
                // A WaitForSeconds this short resumes at most once per frame, so the slide speed
                // depends on frame rate.
                yield return new WaitForSeconds(0.001f);
            }
        }
        else if (data == "changein")
        {
            posX = 0f;
            // The image steps from 0 down to -1625, is then set to -1650, and the loop ends.
            while (img_changestage.localPosition.x >= -1640f)
            {
                img_changestage.localPosition = new Vector2(posX, img_changestage.localPosition.y);
                posX -= 25;
                yield return new WaitForSeconds(0.001f);
            }
        }
    }

    //MAIN MENU

    public void btn_StartGame()
    {
        cv_MainMenu.SetActive(false);
        cv_SelectStage.SetActive(true);
    }

    public void btn_HighScore()
    {
        int i = 0;
        // Index 0 is skipped. A zero score leaves that label's text unchanged.
        foreach (int item in ScriptGameManager.m_StageHighScore)
        {
            if (i == 1)
            {
                if (item != 0)
                {
                    lbl_score1.text = "Stage 1 : " + item;
                }
            }
            else if (i == 2)
            {
                if (item != 0)
                {
                    lbl_score2.text = "Stage 2 : " + item;
                }
            }
            else if (i == 3)
            {
                if (item != 0)
                {
                    lbl_score3.text = "Stage 3 : " + item;
                }
            }
            i++;
        }
        cv_MainMenu.SetActive(false);
        cv_HighScore.SetActive(true);
    }

    public void btn_ExitGame()
    {
        Application.Quit();
    }

    //END MAIN MENU

    //SELECT STAGE

    public void btn_SelectStageBack()
    {
        cv_MainMenu.SetActive(true);
        cv_SelectStage.SetActive(false);
        cv_HighScore.SetActive(false);
    }

    public void btn_SelectStage(int data)
    {
        // Both coroutines run at the same time, and the score resets at once. Stage 2, for
        // example, loads "GamePlay2" after 2 seconds.
        StartCoroutine(ChangeStage("changeout"));
        StartCoroutine(GotoStage(data));
        ScriptGameManager.m_Score = 0;
    }

    IEnumerator GotoStage(int data)
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("GamePlay" + data);
    }

    //END SELECT STAGE
}
