// The start: a console program in the role of the Unity player. It builds the game on the engine stand-in, loads the
// first scene and runs frames, driven by commands from a script file or standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unlike the Unity player, which runs frames continuously and starts on the first scene of its
/// build, this loop runs frames only when a command asks for them: one after the scene given by
/// --scene (or its default) loads, and then a fixed count after each input command.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "01-Disclaimer", data = Path.Combine(Directory.GetCurrentDirectory(), "data"), script = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--scene": scene = args[i + 1]; break;
                case "--data": data = args[i + 1]; break;
                case "--script": script = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        Assembly.Load("Assembly-CSharp");
        EngineHost.Start(Path.GetFullPath(data));
        SceneManager.LoadScene(scene);
        EngineHost.Frame();
        TextReader input = script != null ? new StreamReader(script) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (!Run(line)) break;
            if (EngineHost.QuitRequested) { Console.WriteLine("application quit"); break; }
        }
        return 0;
    }

    static bool Run(string line)
    {
        string[] w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = w.Length > 1 ? w[1].Trim() : "";
        try
        {
            switch (w[0])
            {
                case "frames": EngineHost.Frames(rest.Length > 0 ? int.Parse(rest) : 1); break;
                case "click":
                    GameObject go = EngineHost.Find(rest);
                    if (go == null) Console.WriteLine("no object at " + rest);
                    else if (!EngineHost.Click(go)) Console.WriteLine("nothing took the click on " + rest);
                    EngineHost.Frame();
                    break;
                case "touch":
                    float[] t = Numbers(rest, 2);
                    EngineHost.Touch(new Vector2(t[0], t[1]));
                    EngineHost.Frames(2);
                    break;
                case "drag":
                    float[] d = Numbers(rest, 4);
                    EngineHost.Drag(new Vector2(d[0], d[1]), new Vector2(d[2], d[3]));
                    EngineHost.Frames(10);
                    break;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(rest, true, out key)) Console.WriteLine("unknown key " + rest);
                    else { EngineHost.Key(key); EngineHost.Frame(); }
                    break;
                case "type":
                    if (!EngineHost.Type(rest)) Console.WriteLine("no input field is selected");
                    EngineHost.Frame();
                    break;
                case "dump": Console.Write(EngineHost.Dump()); break;
                case "inspect": Console.WriteLine(AdvancedInspector.Inspector.Invoke(rest.Substring(0, Math.Max(0, rest.LastIndexOf(' '))), rest.Substring(rest.LastIndexOf(' ') + 1))); break;
                case "quit": Application.Quit(); return false;
                default: Console.WriteLine("unknown command " + w[0]); break;
            }
        }
        catch (FormatException)
        {
            Console.WriteLine("bad numbers in: " + line);
        }
        return true;
    }

    static float[] Numbers(string text, int count)
    {
        string[] parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != count) throw new FormatException();
        float[] values = new float[count];
        for (int i = 0; i < count; i++) values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
        return values;
    }
}
