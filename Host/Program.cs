// The start: does the host's part of Unity. It loads the slot scene, runs the player loop, reads
// typed input (what the buttons and fields would send) and prints the screen after each line.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Reading the arguments: "--simulate" adds the statistics object and runs six seconds before
    /// the first screen instead of two. "--server URL" replaces the server base only when a value
    /// follows it. For example, with ["--server", "u"], server is 0 and 0 + 1 &lt; 2, so serverUrl
    /// becomes "u"; a trailing "--server" is ignored.
    /// </summary>
    public static int Main(string[] args)
    {
        bool simulate = args.Contains("--simulate");
        int server = Array.IndexOf(args, "--server");
        if (server >= 0 && server + 1 < args.Length) JSONConnector.serverUrl = args[server + 1];

        // The order matters. The scene must exist before the player loop runs its first frames.
        // Settle then lets the requests those frames started get their answers, so the first
        // screen shows replies and not a loading state.
        Scene.Load(simulate);
        Player.Run(simulate ? 6f : 2f);
        Settle();
        Console.Write(Screen());

        string line;
        // The loop ends on a quit request or at the end of input. Each line is echoed so the
        // output reads as a transcript.
        while (!Player.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Execute(line.Trim());
            Settle();
            Console.Write(Screen());
        }
        // PlayerPrefs are saved once, after the loop, however it ended.
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>Runs one typed line: `OBJECT METHOD [ARG]`, `wait SECONDS` or `quit`.</summary>
    public static void Execute(string line)
    {
        // The line is split into at most three words, so the third word holds the rest of the line
        // with its spaces. For example, "EmailInput Set a b" gives ["EmailInput", "Set", "a b"].
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (words[0] == "quit") { Application.Quit(); return; }
        // "wait" needs exactly two words and a number in invariant culture, so "0.5" parses in any
        // locale. Any other "wait" line falls through to the object lookup below.
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
        {
            Player.Run(seconds);
            return;
        }
        // A single word that is neither quit nor wait finds no target and is reported as unknown.
        GameObject target = words.Length >= 2 ? GameObject.Find(words[0]) : null;
        if (target == null)
        {
            Console.WriteLine("No such object or command: " + line);
            return;
        }
        // As in Unity, a button that is not interactable takes no click.
        Button button = target.GetComponent<Button>();
        if (button != null && !button.interactable)
        {
            Console.WriteLine(words[0] + " is disabled");
            return;
        }
        // An exception from the handler is logged, so one failing command does not end the
        // session.
        try
        {
            if (words.Length == 3) target.SendMessage(words[1], words[2]);
            else target.SendMessage(words[1]);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        // One frame runs after the message so its effects can show before Settle.
        Player.Frame();
    }

    /// <summary>Lets the server requests that are in flight answer, as the game would wait.</summary>
    public static void Settle()
    {
        // Each request's connector object is destroyed once its callback has run. So frames step
        // while any JSONConnector exists, up to 2000 frames, and stop early on quit.
        for (int i = 0; i < 2000 && UnityEngine.Object.FindObjectOfType<JSONConnector>() != null && !Player.quitRequested; i++) Player.Frame();
    }

    /// <summary>The popup that is up, then every active Text and Slider by path, what flies and the clipboard.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("----------------------------------------\n");
        PopupsManager popups = PopupsManager.instance;
        if (popups.popup.activeSelf)
        {
            screen.AppendLine("POPUP [" + popups.titleText.text + "] " + popups.messageText.text.Replace("\n", " / "));
            if (popups.button.activeSelf) screen.AppendLine("  button: " + popups.buttonText.text);
            if (popups.timerText.gameObject.activeSelf) screen.AppendLine("  timer: " + popups.timerText.text);
        }
        // Only objects active in the hierarchy are listed. A Text is printed only if it is enabled
        // and not empty, and its newlines become " / " so each item stays on one line.
        foreach (GameObject go in Player.sceneObjects.Where(o => o.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0) screen.AppendLine(Path(go.transform) + ": " + text.text.Replace("\n", " / "));
            Slider slider = go.GetComponent<Slider>();
            // A slider prints one '#' per tenth of its value. For example, 0.37 gives 3 marks
            // padded to 10: "[###       ] 0.37".
            if (slider != null) screen.AppendLine(Path(go.transform) + ": [" + new string('#', (int)(slider.value * 10)).PadRight(10) + "] " + slider.value.ToString("0.00"));
        }
        AsteroidGenerator generator = UnityEngine.Object.FindObjectOfType<AsteroidGenerator>();
        // Only asteroids under the generator count. Their x positions are rounded to whole
        // numbers, and at most the first eight are listed.
        string[] flying = generator.GetComponentsInChildren<CommonAsteroid>().Select(a => a.transform.position.x.ToString("0")).ToArray();
        screen.AppendLine("Asteroids flying: " + flying.Length + (flying.Length > 0 ? " at x = " + string.Join(", ", flying.Take(8)) : ""));
        foreach (PrizeAsteroid prize in Player.sceneObjects.Select(o => o.GetComponent<PrizeAsteroid>()).Where(p => p != null)) screen.AppendLine("Prize asteroid: " + prize.state);
        foreach (Meteorite meteorite in Player.sceneObjects.Select(o => o.GetComponent<Meteorite>()).Where(m => m != null)) screen.AppendLine("Octopus: " + meteorite.state);
        foreach (Missile missile in Player.sceneObjects.Select(o => o.GetComponent<Missile>()).Where(m => m != null)) screen.AppendLine("Missile at x = " + missile.transform.position.x.ToString("0"));
        if (GUIUtility.systemCopyBuffer.Length > 0) screen.AppendLine("Clipboard: " + GUIUtility.systemCopyBuffer);
        return screen.ToString();
    }

    static string Path(Transform t)
    {
        // Builds the path from the root down, for example "PopupsManager/Popup/Title".
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
