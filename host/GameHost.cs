using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game: knows every scene by name, starts at the boot scene and
/// turns typed commands into frames and input.
/// </summary>
public class GameHost
{
    public readonly bool Lite;
    public readonly List<string> Output = new List<string>();

    public GameHost(bool lite = false)
    {
        Lite = lite;
        Statics.Reset();
        Engine.Reset();
        Engine.Scenes.Clear();
        Engine.Scenes["Boot"] = MenuScenes.Boot;
        Engine.Scenes["StartLogo"] = MenuScenes.StartLogo;
        Engine.Scenes["MainMenu"] = () => MenuScenes.MainMenu(this);
        MapScenes.Register(this);
        BattleScene.Register(this);
        Engine.LoadScene("Boot");
    }

    /// <summary>Runs one command line; returns false once the game is quit.</summary>
    public bool Run(string line)
    {
        string[] a = line.Trim().Split(' ', 2);
        string arg = a.Length > 1 ? a[1] : "";
        float[] n = Numbers(arg);
        switch (a[0])
        {
            case "": case "#": break;
            case "wait": Wait(n[0]); break;
            case "click": Click(n[0], n[1]); break;
            case "drag": Drag(n[0], n[1], n[2], n[3]); break;
            case "move": Engine.MouseMove(n[0], n[1]); Engine.Frame(); break;
            case "wheel": Engine.MouseMove(n[0], n[1]); Engine.MouseWheel(n[2]); Engine.Frame(); break;
            case "type": Engine.Type(arg); Engine.Frame(); break;
            case "screen": Print(Engine.Dump()); break;
            case "quit": Engine.Quit(); return false;
            default: Print("unknown command: " + line); break;
        }
        return true;
    }

    /// <summary>Runs frames for s seconds at the normal frame rate.</summary>
    public void Wait(float s)
    {
        for (int i = (int)Math.Round(s / 0.02f); i > 0; --i) Engine.Frame();
    }

    public void Click(float x, float y)
    {
        Engine.MouseMove(x, y);
        Engine.Frame();
        Engine.MouseButton(true);
        Engine.Frame();
        Engine.MouseButton(false);
        Engine.Frame();
    }

    public void Drag(float x1, float y1, float x2, float y2)
    {
        Engine.MouseMove(x1, y1);
        Engine.Frame();
        Engine.MouseButton(true);
        Engine.Frame();
        for (int i = 1; i <= 10; ++i)
        {
            Engine.MouseMove(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
            Engine.Frame();
        }
        Engine.MouseButton(false);
        Engine.Frame();
    }

    public string Screen() => Engine.Dump();

    void Print(string text)
    {
        Output.Add(text);
        Console.Out.WriteLine(text);
    }

    static float[] Numbers(string arg)
    {
        List<float> list = new List<float>();
        foreach (string s in arg.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) list.Add(f);
        while (list.Count < 4) list.Add(0);
        return list.ToArray();
    }
}

/// <summary>
/// Puts the game's static fields back as they were when the program started, so that each new
/// host starts a fresh game in the same process.
/// </summary>
static class Statics
{
    static List<(FieldInfo field, object value)> s_saved;

    public static void Reset()
    {
        if (s_saved == null)
        {
            s_saved = new List<(FieldInfo, object)>();
            foreach (Type t in typeof(GameData).Assembly.GetTypes())
            {
                if (t.IsGenericTypeDefinition) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) s_saved.Add((f, Copy(f.GetValue(null))));
            }
            return;
        }
        foreach (var (field, value) in s_saved) field.SetValue(null, Copy(value));
    }

    static object Copy(object v) => v is Array a ? a.Clone() : v;
}
