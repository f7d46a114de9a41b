// The start: the short program that does the engine's part for the game's scripts. It sets the
// data folder, loads the first scene ("Loading") and runs frames in simulated time, and it reads
// typed lines the way a player's taps reach the game (the README lists them).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>One frame of simulated time.</summary>
    const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        string data = args.Length >= 2 && args[0] == "--data" ? args[1] : Environment.GetEnvironmentVariable("VELDANIA_DATA") ?? "VeldaniaData";
        Application.persistentDataPath = Path.GetFullPath(data);
        Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.Install();
        Engine.LoadScene("Loading");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (!Run(line)) break;
        }
        PlayerPrefs.Flush();
        // The game's network threads do not end by themselves; the player's process would be closed.
        Environment.Exit(0);
        return 0;
    }

    static bool Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "call":
                    // A path may hold spaces ("Panel (1)"): it runs up to the colon.
                    string target = words[1];
                    string[] args = words.Skip(2).ToArray();
                    int colon = line.IndexOf(':');
                    if (colon >= 0)
                    {
                        string[] member = line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        target = line.Substring(5, colon - 5).Trim() + ":" + member[0];
                        args = member.Skip(1).ToArray();
                    }
                    Call(target, args);
                    Wait(FrameTime);
                    break;
                case "touch":
                    Input.SetPointer(new Vector2(Number(words[1]), Number(words[2])), true);
                    Wait(FrameTime);
                    break;
                case "release":
                    Input.ReleasePointer();
                    Wait(FrameTime);
                    break;
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "type":
                    TypeInto(words[1], string.Join(" ", words.Skip(2)));
                    Wait(FrameTime);
                    break;
                case "show":
                    Show(words.Length > 1 ? words[1] : null);
                    break;
                case "prefs":
                    PlayerPrefs.Flush();
                    string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                    Console.WriteLine(File.Exists(file) ? File.ReadAllText(file) : "{}");
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0] + " (call, type, touch, release, wait, show, prefs, quit)");
                    break;
            }
        }
        catch (Exception e) when (!(e is OutOfMemoryException))
        {
            Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
        }
        return true;
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Wait(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
        for (int i = 0; i < frames; i++)
        {
            // A request on its way holds a frame up to the frame's own length in real time: the
            // network takes real time, as on a phone.
            UnityEngine.Networking.UnityWebRequest.WaitForPending((int)(FrameTime * 1000));
            Engine.Step(FrameTime);
        }
    }

    /// <summary>
    /// Runs a public method of a component, as a button's onClick does: "Type.Method args", or
    /// "path:Type.Member" for the component on the object whose path ends so; a member that is an
    /// event (a Button's onClick) is invoked, as a tap on that button would.
    /// </summary>
    static void Call(string target, string[] args)
    {
        string path = null;
        int colon = target.IndexOf(':');
        if (colon >= 0)
        {
            path = target.Substring(0, colon);
            target = target.Substring(colon + 1);
        }
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), memberName = target.Substring(dot + 1);
        Component component = null;
        foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>(true))
        {
            if (c.GetType().Name != typeName || (path != null && !("/" + PathOf(c.transform)).EndsWith("/" + path))) continue;
            if (component == null || (!component.gameObject.activeInHierarchy && c.gameObject.activeInHierarchy)) component = c;
        }
        if (component == null) throw new ArgumentException("no component " + typeName + (path != null ? " at " + path : "") + " in scene " + Engine.ActiveScene);
        PropertyInfo property = component.GetType().GetProperty(memberName);
        object member = property != null ? property.GetValue(component) : component.GetType().GetField(memberName)?.GetValue(component);
        if (member is UnityEngine.Events.UnityEvent unityEvent)
        {
            // A finger reaches only a control that is shown and enabled.
            if (component is Selectable control && !(control.gameObject.activeInHierarchy && control.interactable))
                Console.WriteLine("tap refused: " + PathOf(control.transform) + (control.gameObject.activeInHierarchy ? " is disabled" : " is hidden"));
            else unityEvent.Invoke();
            return;
        }
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == memberName && m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
        if (method == null) throw new ArgumentException(typeName + " has no public " + memberName + " taking " + args.Length + " argument(s)");
        object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        method.Invoke(component, values);
    }

    /// <summary>
    /// Types into the shown InputField whose path ends so, as a keyboard would: the field is
    /// cleared, then each character goes in, the field checking and reporting each change.
    /// </summary>
    static void TypeInto(string path, string text)
    {
        InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => ("/" + PathOf(f.transform)).EndsWith("/" + path));
        if (field == null || !field.interactable)
        {
            Console.WriteLine("typing refused: no shown, enabled field " + path);
            return;
        }
        field.text = "";
        foreach (char c in text) field.text += c;
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    /// <summary>Prints the active objects (those under the named one, if given) and their texts.</summary>
    static void Show(string name)
    {
        Console.WriteLine("scene " + Engine.ActiveScene);
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (root.transform.parent == null) Print(root.transform, 0, name == null);

        void Print(Transform t, int depth, bool shown)
        {
            if (!t.gameObject.activeSelf) return;
            bool match = shown || t.name == name;
            if (match)
            {
                Text text = t.GetComponents<Text>().FirstOrDefault();
                string label = text != null && !string.IsNullOrEmpty(text.text) ? "  \"" + text.text + "\"" : "";
                Console.WriteLine(new string(' ', depth * 2) + t.name + label);
            }
            foreach (Transform child in t) Print(child, match ? depth + 1 : depth, match);
        }
    }
}
