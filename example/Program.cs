// The start: plays the host's part. It registers a builder for each scene the game loads, loads the
// first scene (Splash unless one is named) and runs frames, then reads commands from standard input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Runs the first scene for 60 frames. Then each trimmed line from standard input runs as one
    /// command and its reply is printed, until input ends.
    /// </summary>
    public static void Main(string[] args)
    {
        Scenes.Register();
        Host.LoadScene(args.Length > 0 ? args[0] : "Splash");
        Host.Frames(60);
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Run(line.Trim()));
    }

    public static string Run(string command)
    {
        // Splits at most once and drops empty parts: "type Email a b" gives verb "type" and arg
        // "Email a b". An empty line gives an empty verb, which gets the help reply.
        string[] words = command.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "", arg = words.Length > 1 ? words[1] : "";
        switch (verb)
        {
            case "frames":
                // int.Parse throws on a missing or non-numeric count, and Run does not catch the
                // exception.
                Host.Frames(int.Parse(arg));
                return "ok";
            case "click":
                // FindObjectsOfType returns only active objects. A button inside an inactive panel
                // is therefore never found, and the reply is "no active button".
                Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>();
                // A name match wins over a label match. When two active buttons share a name, the
                // first one returned is used.
                Button button = buttons.FirstOrDefault(b => b.name == arg) ?? buttons.FirstOrDefault(b => b.GetComponentInChildren<Text>()?.text == arg);
                if (button == null)
                {
                    // An object with only an EventTrigger, such as an Easter egg, gets a full tap:
                    // down, up, then click, all with one shared event, followed by one frame.
                    var trigger = UnityEngine.Object.FindObjectsOfType<UnityEngine.EventSystems.EventTrigger>().FirstOrDefault(t => t.name == arg);
                    if (trigger == null) return "no active button " + arg;
                    var tap = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                    trigger.OnPointerDown(tap);
                    trigger.OnPointerUp(tap);
                    trigger.OnPointerClick(tap);
                    Host.Frame();
                    return "ok";
                }
                // A button that is found but not interactable is reported and not invoked.
                // Otherwise onClick runs directly, and one frame lets its effects show.
                if (!button.IsInteractable()) return "button " + arg + " is not interactable";
                button.onClick.Invoke();
                Host.Frame();
                return "ok";
            case "type":
                // The first word names the field and the rest is the text, so "type Message hello
                // there" sets "hello there". A name alone clears the field. No frame runs
                // afterwards.
                string[] field = arg.Split(new[] { ' ' }, 2);
                InputField input = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(i => i.name == field[0]);
                if (input == null) return "no active input field " + field[0];
                input.text = field.Length > 1 ? field[1] : "";
                return "ok";
            case "press":
                // The action name goes to Host unchecked, and the reply is always ok.
                Host.Press(arg);
                return "ok";
            case "release":
                Host.Release(arg);
                return "ok";
            case "screen":
                return ScreenText();
            case "scene":
                return SceneManager.GetActiveScene().name;
            default:
                return "commands: frames N, click NAME, type NAME TEXT, press ACTION, release ACTION, screen, scene";
        }
    }

    /// <summary>
    /// Builds the report one item per line, in a fixed order: active objects whose name contains
    /// "panel" in any case, enabled non-blank texts, interactable buttons, the player, the main
    /// camera, visible sprites, looping sounds and the two mixers.
    /// </summary>
    static string ScreenText()
    {
        var lines = UnityEngine.Object.FindObjectsOfType<GameObject>()
            .Where(go => go.name.IndexOf("panel", StringComparison.OrdinalIgnoreCase) >= 0)
            .Select(go => "panel " + go.name).ToList();
        lines.AddRange(UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrWhiteSpace(t.text)).Select(t => "text " + t.name + ": " + t.text));
        lines.AddRange(UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>().Where(t => t.enabled && !string.IsNullOrWhiteSpace(t.text)).Select(t => "text " + t.name + ": " + t.text));
        lines.AddRange(UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.IsInteractable()).Select(b => "button " + b.name));
        PlayerManager p = Manager.MasterGame != null ? Manager.MasterGame.player : null;
        // Positions print with one decimal. The hat entry lists the names of the hat container's
        // children, or "none" when it has no children.
        if (p != null) lines.Add(string.Format("player {0} at x {1:F1} y {2:F1}, health {3}{4}{5}{6}{7}{8}{9}, hat {10}", p.name, p.transform.position.x, p.transform.position.y - 0.8f,
            p._states.health, p._states.grounded ? ", on the ground" : "", p._states.onLiane ? ", on the vine" : "", p._states.onBarreGym ? ", on the bar" : "",
            p._states.isInHelicopterMode ? ", gliding" : "", p._states.isJumpDashing ? ", dashing" : "", p._states.isDead ? ", dead" : "",
            string.Join(",", p.GetComponent<PlayerHat>().hatContainer.Cast<Transform>().Select(t => t.name).DefaultIfEmpty("none"))));
        if (Camera.main != null) lines.Add("camera " + Camera.main.name + ": " + Camera.main.transform.position);
        lines.AddRange(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled && r.sprite != null && r.isVisible).Select(r => "sprite " + r.name));
        // Volume prints with up to two decimals, so 0.5 shows as 0.5 and 1 shows as 1.
        lines.AddRange(UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.loop && a.isPlaying).Select(a => "sound " + a.name + ", volume " + a.volume.ToString("0.##")));
        // A mixer line appears only when GetFloat finds the exposed parameter, so these names must
        // match the ones given in Prefabs.GameData.
        if (GameData.instance != null)
            foreach (var (mixer, volume) in new[] { (GameData.instance.MusicMixer, "musicVol"), (GameData.instance.SFXMixer, "sfxVol") })
                if (mixer.GetFloat(volume, out float db)) lines.Add("mixer " + mixer.name + ": " + mixer.currentSnapshot.name + ", " + volume + " " + db + " dB");
        return string.Join(Environment.NewLine, lines);
    }
}
