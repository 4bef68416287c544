// Stand-in for the game's scenes (MainMenu, GamePlay1..4) and its prefab, which are Unity assets
// and not written: this builds in code the objects they hold, with the tags, components, children
// and inspector values the scripts read. Art and sound clips are blank.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {

    static readonly string[][] StageSounds = {
        null,
        new[] { "sfx_WindGodAppear", "sfx_WindGodSay", "sfx_WindGodBGM" },
        new[] { "sfx_WaterWave" },
        new[] { "sfx_GodzilaWalk", "sfx_GodzilaRoar", "sfx_GodzilaBGM" },
        new[] { "sfx_NyeaEffect_one", "sfx_NyeaBGM", "sfx_NyeaEffect" },
    };

    public static void Register() {
        Engine.Scenes["MainMenu"] = MainMenu;
        for (int i = 1; i <= 4; i++) {
            int stage = i;
            Engine.Scenes["GamePlay" + stage] = () => GamePlay(stage);
        }
        // The prefab is kept out of the scene, so no tag search sees it.
        GameObject mini = Make("minibuilding", null, true, "PlayerBuildsMini");
        mini.AddComponent<Image>();
        Engine.objects.Remove(mini);
        Resources.assets["Prefabs/UI/minibuilding"] = mini;
    }

    static void MainMenu() {
        ScriptMainMenuManager menu = Make("MainMenuManager", null).AddComponent<ScriptMainMenuManager>();
        menu.cv_MainMenu = Make("cv_MainMenu", null);
        menu.cv_SelectStage = Make("cv_SelectStage", null, false);
        menu.cv_HighScore = Make("cv_HighScore", null, false);
        menu.lbl_score1 = Label("lbl_score1", menu.cv_HighScore.transform, "Stage 1 : 0");
        menu.lbl_score2 = Label("lbl_score2", menu.cv_HighScore.transform, "Stage 2 : 0");
        menu.lbl_score3 = Label("lbl_score3", menu.cv_HighScore.transform, "Stage 3 : 0");
        menu.img_changestage = Wipe(1640);
    }

    static void GamePlay(int stage) {
        ScriptGameManager manager = Make("GameManager", null, true, "GameManager").AddComponent<ScriptGameManager>();
        manager.stage_id = stage;
        Make("Main Camera", null, true, "MainCamera").transform.position = new Vector3(0, 10, -15);

        for (int i = 0; i < 3; i++) {
            GameObject build = Make("Building" + i, null, true, "PlayerBuilds");
            build.transform.position = new Vector3(i * 6 - 6, 0, 0);
            build.AddComponent<Renderer>();
            build.AddComponent<Animator>();
            Make("Build", build.transform).AddComponent<Animator>();
            foreach (string child in new[] { "Smoke", "cursor", "ArrowL", "ArrowR" }) {
                Make(child, build.transform, false);
            }
            GameObject canvas = Make("Canvas", build.transform);
            canvas.transform.position = new Vector3(i * 6 - 6, 4, 0);
            canvas.AddComponent<ScriptBuildPlayerCanvas>();
            Label("lbl_duration", canvas.transform, "");
            ScriptBuildPlayer script = build.AddComponent<ScriptBuildPlayer>();
            script.b_id = i;
            script.b_damage = 10;
            script.m_canvas = canvas.AddComponent<Canvas>();
        }

        manager.lbl_timeround = Label("lbl_timeround", null, "");
        manager.Group_Left = Make("Group_Left", null).transform;
        manager.lbl_howto = Make("lbl_howto", null);
        manager.cv_Result = Make("cv_Result", null, false);
        Transform result = manager.cv_Result.transform;
        manager.lbl_buildleft_text = Label("lbl_buildleft_text", result, "");
        manager.lbl_bonus = Label("lbl_bonus", result, "");
        manager.lbl_score = Label("lbl_score", result, "");
        manager.star1 = Make("star1", result);
        manager.star2 = Make("star2", result);
        manager.star3 = Make("star3", result);
        manager.img_changestage = Wipe(0);
        manager.cv_GameOver = Make("cv_GameOver", null, false);

        if (stage == 1) {
            manager.z_WindGod = Make("z_WindGod", null, false);
            manager.z_TheWind = Make("z_TheWind", null, false);
            manager.z_WindTonado = Make("z_WindTonado", null, false);
        } else if (stage == 2) {
            manager.z_WaterWave = Make("z_WaterWave", null, false);
        } else if (stage == 3) {
            manager.z_Godzila = Make("z_Godzila", null, false);
            manager.z_Godzila.AddComponent<Animator>();
        } else {
            manager.z_NyeaCat = Make("z_NyeaCat", null, false);
        }
        foreach (string sound in new[] { "sfx_BuildBroken", "sfx_Tick" }.Concat(StageSounds[stage])) {
            Make(sound, null, true, sound).AddComponent<AudioSource>();
        }
    }

    static GameObject Make(string name, Transform parent, bool active = true, string tag = "Untagged") {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        made.SetActive(active);
        return made;
    }

    static Text Label(string name, Transform parent, string text) {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static RectTransform Wipe(float x) {
        RectTransform wipe = Make("img_changestage", null).AddComponent<RectTransform>();
        wipe.localPosition = new Vector2(x, 0);
        return wipe;
    }
}
