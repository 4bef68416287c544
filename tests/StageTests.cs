/*
 * Plays rounds of GamePlay1 to GamePlay4 through Program's commands and checks what the scripts
 * are expected to do over time. This covers the opening wipe and intro, damage growth, selecting
 * and repairing buildings, breaking, scoring, the result screens and canvases turning to the
 * camera. Each wait becomes whole 1/60 s frames and each press is one frame. Every test begins
 * with Game.Start, which reloads the scene and resets the scripts' static fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests {

    /// <summary>
    /// Looked up on each use, since every scene load builds a new GameManager object.
    /// </summary>
    static ScriptGameManager Manager { get { return Game.Find("GameManager").GetComponent<ScriptGameManager>(); } }

    static string Label(string name) {
        return Game.Find(name).GetComponent<Text>().text;
    }

    static float WipeX() {
        return ((RectTransform)Game.Find("img_changestage").transform).localPosition.x;
    }

    /// <summary>
    /// FindChild also finds inactive children, and activeSelf reads the child's own flag regardless
    /// of its parent.
    /// </summary>
    static bool Active(int build, string child) {
        return Game.Build(build).transform.FindChild(child).gameObject.activeSelf;
    }

    static Color MiniColor(int build) {
        return Manager.ArrPlayerBuildsMini[build].GetComponent<Image>().color;
    }

    /// <summary>Selected: green, cursor and the arrow of its side shown; else red with all hidden.</summary>
    static void AssertSelected(int build, bool selected) {
        bool left = Game.Build(build).b_SideLeft;
        Assert.Equal(selected ? Color.green : Color.red, Game.Build(build).GetComponent<Renderer>().material.color);
        Assert.Equal(selected, Active(build, "cursor"));
        Assert.Equal(selected && left, Active(build, "ArrowL"));
        Assert.Equal(selected && !left, Active(build, "ArrowR"));
    }

    [Fact]
    public void StageStartWipesInAddsMiniIconsResetsTheRoundAndPlaysTheIntro() {
        // Each row is the stage, the seconds until the round is expected to start, the round
        // length, the hazard objects shown and the sounds playing at that start.
        var stages = new[] {
            (1, 12.5, 20, "z_WindGod z_TheWind z_WindTonado", "sfx_WindGodSay sfx_WindGodBGM"),
            (2, 5.5, 20, "z_WaterWave", "sfx_WaterWave"),
            (3, 13.7, 23, "z_Godzila", "sfx_GodzilaWalk sfx_GodzilaRoar sfx_GodzilaBGM"),
            (4, 8.5, 20, "z_NyeaCat", "sfx_NyeaEffect_one sfx_NyeaBGM sfx_NyeaEffect"),
        };
        foreach (var (stage, start, round, hazards, sounds) in stages) {
            Game.Start("GamePlay" + stage);
            // The stage start is expected to keep the score but reset the bonus and the round-end
            // flag.
            ScriptGameManager.m_Score = 77;
            ScriptGameManager.m_bonus = 4;
            ScriptGameManager.m_RoundEnd = true;
            Game.Do("wait 1.2");
            Assert.Equal(-1650, WipeX());
            Assert.Equal(3, Manager.ArrPlayerBuildsMini.Length);
            Assert.All(Manager.ArrPlayerBuildsMini, mini => Assert.Same(Manager.Group_Left, mini.transform.parent));
            Game.Do("wait 1.4");
            Assert.Equal(77, ScriptGameManager.m_Score);
            Assert.Equal(0, ScriptGameManager.m_bonus);
            Assert.False(ScriptGameManager.m_RoundEnd);
            Assert.False(ScriptGameManager.m_isGameStart);
            // Brings the clock 0.6 s past the start; for stage 1 that is 12.5 - 2.6 + 0.6 = 10.5 s
            // more, reaching 13.1 s, when its 20 s round is expected to show 19 left.
            Game.Do("wait " + (start - 2.6 + 0.6));
            Assert.True(ScriptGameManager.m_isGameStart);
            Assert.Equal(stage != 1, Game.Find("lbl_howto").activeSelf);
            Assert.All(hazards.Split(' '), hazard => Assert.True(Game.Find(hazard).activeSelf));
            Assert.All(sounds.Split(' '), sound => Assert.True(Game.Find(sound).GetComponent<AudioSource>().isPlaying));
            if (stage == 3) Assert.Equal("Godzila_Walk", Game.Find("z_Godzila").GetComponent<Animator>().state);
            Assert.Equal("Time : " + (round - 1) + " Sec", Label("lbl_timeround"));
            Game.Do("wait 5");
            Assert.Equal("Time : " + (round - 6) + " Sec", Label("lbl_timeround"));
        }
    }

    [Fact]
    public void DamageGrowsEveryTenthOfASecondAndDrivesTheBuildAnimation() {
        Game.Start("GamePlay2");
        // One second is 60 frames; building 1 is expected to gain 10 duration over it.
        Game.Do("wait 6.5");
        float before = Game.Build(1).b_duration;
        Game.Do("wait 1");
        Assert.Equal(before + 10, Game.Build(1).b_duration);
        // BuildAnim is expected to step down from 6 to 5 after 3 s and to 4 after 5 s more, while
        // each lbl_duration shows its building's b_duration as text.
        foreach (int expected in new[] { 6, 5, 4 }) {
            for (int i = 0; i < 3; i++) {
                Assert.Equal(Game.Build(i).b_duration.ToString(), Game.Build(i).m_canvas.transform.FindChild("lbl_duration").GetComponent<Text>().text);
                Assert.Equal(expected, Game.Build(i).anim.GetInteger("BuildAnim"));
            }
            Game.Do(expected == 6 ? "wait 3" : "wait 5");
        }
    }

    [Fact]
    public void SpaceSelectsTheNextBuildingNeitherBrokenNorSaved() {
        Game.Start("GamePlay2");
        // The first Space is expected to pick building 0, the next one building 1.
        Game.Do("wait 0.1", "press Space");
        AssertSelected(0, true);
        AssertSelected(1, false);
        AssertSelected(2, false);
        Game.Do("press Space");
        AssertSelected(0, false);
        AssertSelected(1, true);
        // With building 2 marked safe, the third Space is expected to skip it and wrap round to
        // building 0.
        Game.Build(2).b_safe = true;
        Game.Do("press Space");
        AssertSelected(0, true);
        AssertSelected(1, false);
    }

    [Fact]
    public void TheArrowShownRepairsTheSelectedBuildingAndTheOtherDoesNothing() {
        Game.Start("GamePlay2");
        Game.Do("wait 0.1", "press Space");
        ScriptBuildPlayer build = Game.Build(0);
        // The arrow not shown is expected to leave the duration at 5 and play no tick.
        Game.Do(build.b_SideLeft ? "press RightArrow" : "press LeftArrow");
        Assert.Equal(5, build.b_duration);
        Assert.False(Game.Find("sfx_Tick").GetComponent<AudioSource>().isPlaying);
        Game.Do(build.b_SideLeft ? "press LeftArrow" : "press RightArrow");
        Assert.Equal(0, build.b_duration);
        Assert.True(Game.Find("sfx_Tick").GetComponent<AudioSource>().isPlaying);
        AssertSelected(0, true);
        // From 30 the shown arrow is expected to reach 10, and from 5 it reached 0, so a press
        // takes off 20 and stops at 0.
        build.b_duration = 30;
        Game.Do(build.b_SideLeft ? "press LeftArrow" : "press RightArrow");
        Assert.Equal(10, build.b_duration);
        AssertSelected(0, true);
    }

    [Fact]
    public void ABuildingRepairedToZeroIsSavedInStagesOneAndTwoOnly() {
        Game.Start("GamePlay2");
        // Stage 2 at 6.2 s: a repair to zero is expected to save building 0, turn its mini icon
        // green, raise the bonus to 1 and leave 2 buildings counted.
        Game.Do("wait 6.2");
        Game.Repair();
        Game.Do("wait 0.2");
        Assert.True(Game.Build(0).b_safe);
        AssertSelected(0, false);
        Assert.Equal(Color.green, MiniColor(0));
        Assert.Equal(1, ScriptGameManager.m_bonus);
        Assert.Equal(2, ScriptGameManager.BuildCount);

        Game.Start("GamePlay3");
        // Stage 3 at 14.4 s: the same repair is expected to leave the duration between 0 and 1
        // without saving it, so all 3 buildings still count.
        Game.Do("wait 14.4");
        Game.Repair();
        Assert.InRange(Game.Build(0).b_duration, 0, 1);
        Game.Do("wait 0.2");
        Assert.False(Game.Build(0).b_safe);
        Assert.Equal(3, ScriptGameManager.BuildCount);
    }

    [Fact]
    public void ABuildingAtTheLimitBreaks() {
        Game.Start("GamePlay2");
        Game.Do("wait 7");
        ScriptGameManager.m_bonus = 2;
        // The bonus set to 2 beforehand lets the break be seen resetting it to 0.
        Game.Do("wait 13");
        Assert.True(Game.Build(0).b_broken);
        Assert.Equal(Color.gray, Game.Build(0).GetComponent<Renderer>().material.color);
        Assert.True(Active(0, "Smoke"));
        Assert.False(Active(0, "cursor") || Active(0, "ArrowL") || Active(0, "ArrowR") || Active(0, "Build"));
        Assert.Equal(Color.red, MiniColor(0));
        Assert.True(Game.Find("sfx_BuildBroken").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0, ScriptGameManager.m_bonus);
        Assert.Equal("BuildBrokenL", Game.Build(0).GetComponent<Animator>().state);
    }

    [Fact]
    public void AllSavedInStageOneScores1755ThenTheResultTheWipeAndStageTwo() {
        Game.Start("GamePlay1");
        // Each Repair takes two frames: Space picks the next building not yet saved, then its own
        // arrow is pressed, so the three calls are expected to save all three.
        Game.Do("wait 13.2");
        Game.Repair();
        Game.Repair();
        Game.Repair();
        Game.Do("wait 0.3");
        Assert.Equal("Building Left : 3", Label("lbl_buildleft_text"));
        Assert.Equal("Bonus Multiplier : 3", Label("lbl_bonus"));
        // Three buildings left and a multiplier of 3 are expected to give 1755, also stored as
        // stage 1's high score.
        Assert.Equal("SCORE : 1755", Label("lbl_score"));
        Assert.Equal(1755, ScriptGameManager.m_StageHighScore[1]);
        Game.Do("wait 1");
        Assert.True(Game.Find("cv_Result").activeSelf);
        Assert.True(Game.Find("star1").activeSelf && Game.Find("star2").activeSelf && Game.Find("star3").activeSelf);
        Game.Do("wait 5");
        // Five seconds later the wipe is expected closed at -10 with the scene not yet changed;
        // the next stage follows within 1.5 s.
        Assert.Equal(-10, WipeX());
        Assert.Equal("GamePlay1", Engine.sceneName);
        Game.Do("wait 1.5");
        Assert.Equal("GamePlay2", Engine.sceneName);
        Assert.Equal(1755, ScriptGameManager.m_HighScore);
    }

    [Theory]
    [InlineData(3, true, "GamePlay4")]
    [InlineData(4, false, "MainMenu")]
    public void WhenTimeRunsOutTheStarsAreCappedAndTheNextSceneLoads(int stage, bool secondStar, string next) {
        Game.Start("GamePlay" + stage);
        Game.Do("wait 15");
        // Cutting the round time to 0.5 s ends the round within the next 1.2 s wait; stage 3 is
        // expected to earn two stars and stage 4 one, and stage 4 leads back to MainMenu.
        Manager.m_RoundTime = 0.5f;
        Game.Do("wait 1.2");
        Assert.True(Game.Find("cv_Result").activeSelf);
        Assert.True(Game.Find("star1").activeSelf);
        Assert.Equal(secondStar, Game.Find("star2").activeSelf);
        Assert.False(Game.Find("star3").activeSelf);
        Game.Do("wait 7");
        Assert.Equal(next, Engine.sceneName);
    }

    [Fact]
    public void WhenEveryBuildingBreaksTheGameIsOver() {
        Game.Start("GamePlay2");
        // With no repairs every building is expected broken by 19 s, earning no star; the
        // game-over canvas then leads to MainMenu.
        Game.Do("wait 19");
        Assert.False(Game.Find("star1").activeSelf || Game.Find("star2").activeSelf || Game.Find("star3").activeSelf);
        Game.Do("wait 8.2");
        Assert.True(Game.Find("cv_GameOver").activeSelf);
        Game.Do("wait 2");
        Assert.Equal("MainMenu", Engine.sceneName);
    }

    [Fact]
    public void KeysAStartTheRoundBAndCWipeOutAndInAlpha1TurnsMiniIconTwoBlue() {
        Game.Start("GamePlay2");
        // Key A is expected to start the round at once, so 0.2 s later the 20 s timer shows 19.
        Game.Do("wait 0.1", "press A", "wait 0.2");
        Assert.True(ScriptGameManager.m_isGameStart);
        Assert.Equal("Time : 19 Sec", Label("lbl_timeround"));
        Game.Do("wait 1.2", "press B", "wait 1.2");
        Assert.Equal(-10, WipeX());
        Game.Do("press C", "wait 1.2");
        Assert.Equal(-1650, WipeX());
        Game.Do("press Alpha1");
        Assert.Equal(Color.blue, MiniColor(2));
    }

    [Fact]
    public void EachLabelCanvasFacesTheCameraEveryFrame() {
        Game.Start("GamePlay2");
        Transform camera = Game.Find("Main Camera").transform;
        foreach (Vector3 position in new[] { new Vector3(3, 8, -20), new Vector3(-9, 2, 5) }) {
            camera.position = position;
            // 0.02 s is 1.2 frames and rounds to one; both sides come from the same normalized
            // property, so exact float equality is expected.
            Game.Do("wait 0.02");
            for (int i = 0; i < 3; i++) {
                Transform canvas = Game.Build(i).m_canvas.transform;
                Assert.Equal((camera.position - canvas.position).normalized, canvas.forward);
            }
        }
    }
}
