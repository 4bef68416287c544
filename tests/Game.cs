using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program afresh for each test and drives it with the start's own commands.</summary>
static class Game {

    /// <summary>The scripts' static fields go back to their first values, as in a new process.</summary>
    public static void Start(string scene = "MainMenu") {
        foreach (FieldInfo field in typeof(ScriptGameManager).GetFields(BindingFlags.Public | BindingFlags.Static)) {
            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }
        ScriptGameManager.m_StageHighScore = new int[] { 0, 0, 0, 0, 0 };
        ScriptGameManager.b_durationlimit = 130;
        Program.Start();
        if (scene != "MainMenu") Engine.Load(scene);
    }

    public static void Do(params string[] lines) {
        foreach (string line in lines) Program.Do(line);
    }

    public static GameObject Find(string name) {
        return Engine.objects.First(o => o.name == name);
    }

    public static ScriptBuildPlayer Build(int id) {
        return Find("Building" + id).GetComponent<ScriptBuildPlayer>();
    }

    /// <summary>Selects the building with Space, then presses the arrow it shows.</summary>
    public static void Repair() {
        Do("press Space");
        ScriptBuildPlayer build = Build(Find("GameManager").GetComponent<ScriptGameManager>().BuildSelect);
        Do(build.b_SideLeft ? "press LeftArrow" : "press RightArrow");
    }
}
