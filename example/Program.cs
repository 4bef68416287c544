// The host's part: loads MainMenu, then reads commands from standard input, one a line:
// press KEY, click NAME [N], wait SECONDS, show.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

    /// <summary>
    /// The quit flag is tested before each read, so once a handler calls Application.Quit no
    /// further line is read or run; otherwise the loop ends when ReadLine returns null at end of
    /// input.
    /// </summary>
    public static void Main() {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            Do(line);
        }
        Console.WriteLine(Engine.quit ? "Application.Quit: the game ends." : "End of input.");
    }

    /// <summary>
    /// Resets the quit flag so Start can run again in the same process. It registers the scene
    /// builders before Load, which looks its name up in Engine.Scenes and would throw on a missing
    /// entry.
    /// </summary>
    public static void Start() {
        Engine.quit = false;
        Scenes.Register();
        Engine.Load("MainMenu");
    }

    public static void Do(string line) {
        // Runs of spaces give no empty words; an empty line yields the command "" and falls
        // through to the unknown branch.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        KeyCode key;
        int number;
        double seconds;
        // IsDefined is needed because TryParse also accepts a bare number such as 99, which yields
        // a KeyCode value with no name.
        if (command == "press" && words.Length == 2 && Enum.TryParse(words[1], out key) && Enum.IsDefined(key)) {
            Engine.Press(key);
        } else if (command == "click" && words.Length == 2) {
            Click(words[1]);
        } else if (command == "click" && words.Length == 3 && int.TryParse(words[2], out number)) {
            Click(words[1], number);
        } else if (command == "wait" && words.Length == 2 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
            Engine.Run(seconds);
        } else if (command == "show" && words.Length == 1) {
            Console.WriteLine("scene " + Engine.sceneName);
            foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null)) {
                Show(root, "");
            }
        } else {
            Console.WriteLine("unknown command, skipped: " + line);
        }
    }

    /// <summary>Calls the public handler of that name on the scene's active scripts, as a Button's OnClick would.</summary>
    static void Click(string handler, params object[] args) {
        // Active objects are searched in scene order, and only the first method whose parameter
        // count matches is invoked. Parameter types are not compared, and when nothing matches a
        // line is printed instead.
        foreach (GameObject target in Engine.objects.Where(o => o.activeInHierarchy)) {
            foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>()) {
                MethodInfo method = script.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance);
                if (method != null && method.GetParameters().Length == args.Length) {
                    method.Invoke(script, args);
                    return;
                }
            }
        }
        Console.WriteLine("no such handler, skipped: " + handler);
    }

    static void Show(GameObject shown, string indent) {
        // An inactive object hides its whole subtree, since the recursion stops here.
        if (!shown.activeSelf) return;
        string line = indent + shown.name;
        Text text = shown.GetComponent<Text>();
        if (text != null) line += " \"" + text.text + "\"";
        Image image = shown.GetComponent<Image>();
        if (image != null) line += " image " + image.color;
        Renderer renderer = shown.GetComponent<Renderer>();
        if (renderer != null) line += " colour " + renderer.material.color;
        AudioSource audio = shown.GetComponent<AudioSource>();
        if (audio != null && audio.isPlaying) line += " playing";
        Animator animator = shown.GetComponent<Animator>();
        if (animator != null) {
            line += " animator [" + animator.state + "]" + string.Concat(animator.parameters.Select(p => " " + p.Key + "=" + p.Value));
        }
        RectTransform rect = shown.transform as RectTransform;
        if (rect != null) line += " x " + rect.localPosition.x;
        Console.WriteLine(line);
        foreach (Transform child in shown.transform) {
            Show(child.gameObject, indent + "  ");
        }
    }
}
