/*
 * Drives the main menu through Program's own click commands. The tests check which canvases are
 * shown, the high-score labels, the quit path through Main, and stage selection with its wipe and
 * the load that follows.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests {

    [Fact]
    public void StartGameShowsTheStagesAndBackBringsTheMenu() {
        Game.Start();
        Game.Do("click btn_StartGame");
        Assert.False(Game.Find("cv_MainMenu").activeSelf);
        Assert.True(Game.Find("cv_SelectStage").activeSelf);
        Game.Do("click btn_SelectStageBack", "click btn_HighScore", "click btn_SelectStageBack");
        Assert.True(Game.Find("cv_MainMenu").activeSelf);
        Assert.False(Game.Find("cv_SelectStage").activeSelf);
        Assert.False(Game.Find("cv_HighScore").activeSelf);
    }

    [Fact]
    public void HighScoreShowsStagesOneToThreeAndLeavesZeroScores() {
        Game.Start();
        // Only indices 1 to 3 reach the labels, so the 7 at index 0 and the 40 at index 4 must not
        // appear.
        ScriptGameManager.m_StageHighScore = new int[] { 7, 1755, 0, 900, 40 };
        Game.Do("click btn_HighScore");
        Assert.True(Game.Find("cv_HighScore").activeSelf);
        Assert.False(Game.Find("cv_MainMenu").activeSelf);
        Assert.Equal("Stage 1 : 1755", Game.Find("lbl_score1").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Stage 2 : 0", Game.Find("lbl_score2").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Stage 3 : 900", Game.Find("lbl_score3").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void ExitGameEndsTheStartAndUnknownLinesAreSkipped() {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // Main stops reading after the quit, so the trailing show prints nothing and only three
        // lines are expected.
        Console.SetIn(new StringReader("jump\nclick btn_Nothing\nclick btn_ExitGame\nshow\n"));
        Program.Main();
        // Gives the console a real writer again so later tests do not write into this
        // StringWriter.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Equal(new[] { "unknown command, skipped: jump", "no such handler, skipped: btn_Nothing", "Application.Quit: the game ends." },
            output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void SelectStageZeroesTheScoreSlidesTheWipeAndLoadsThatStage() {
        Game.Start();
        ScriptGameManager.m_Score = 500;
        Game.Do("click btn_SelectStage 3");
        Assert.Equal(0, ScriptGameManager.m_Score);
        Game.Do("wait 1");
        // The wipe starts at 1640 from the scene builder; one second in, it is expected to be part
        // way, at or above 0 and below its start.
        Assert.InRange(((RectTransform)Game.Find("img_changestage").transform).localPosition.x, 0, 1639);
        Game.Do("wait 1");
        Assert.Equal("GamePlay3", Engine.sceneName);
        Assert.Equal(3, Game.Find("GameManager").GetComponent<ScriptGameManager>().stage_id);
    }
}
