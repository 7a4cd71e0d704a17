// Unity's part, on a machine without Unity (a stand-in, as stubs/ is). With
// `-executeMethod Class.Method` it calls that public static method, as the editor's batch mode
// does, with the current folder as the Unity project. Without it, it plays the viewer's scene:
// one frame per line of standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        int i = Array.IndexOf(args, "-executeMethod");
        if (i < 0)
        {
            Play(Console.In, Console.Out);
            return;
        }
        string method = args[i + 1];
        int dot = method.LastIndexOf('.');
        typeof(Program).Assembly.GetType(method.Substring(0, dot), true)
            .GetMethod(method.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static)
            .Invoke(null, null);
    }

    // A frame's line: the KeyCode names held, `mouse=X,Y` for the pointer in pixels (it stays
    // until changed) and `scroll=N` for the wheel.
    public static void Play(TextReader input, TextWriter output)
    {
        // The scene: the camera, the loader, and the Text that the loader writes the file list to.
        var camera = new GameObject("Main Camera").AddComponent<CameraController>();
        var loader = new GameObject("LoadAssetBundle").AddComponent<LoadAssetBundle>();
        var text = new GameObject("Text") { tag = "text" }.AddComponent<UnityEngine.UI.Text>();
        MonoBehaviour[] behaviours = { camera, loader };
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        try
        {
            var pointer = new Vector3();
            Input.NextFrame(new KeyCode[0], pointer, 0);
            Call(behaviours, "Start");
            output.WriteLine(text.text);
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                var held = new List<KeyCode>();
                float scroll = 0;
                foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (word.StartsWith("mouse="))
                    {
                        var xy = word.Substring(6).Split(',');
                        pointer = new Vector3(Number(xy[0]), Number(xy[1]), 0);
                    }
                    else if (word.StartsWith("scroll="))
                    {
                        scroll = Number(word.Substring(7));
                    }
                    else
                    {
                        held.Add(Enum.Parse<KeyCode>(word));
                    }
                }
                Input.NextFrame(held, pointer, scroll);
                Call(behaviours, "Update");
                var models = GameObject.FindGameObjectsWithTag("3d_data").Select(o => o.name);
                output.WriteLine($"position {camera.transform.position} eulerAngles {camera.transform.eulerAngles}" +
                                 $" models [{string.Join(", ", models)}] floor {GameObject.FindGameObjectsWithTag("floor").Length}");
            }
        }
        finally
        {
            Application.quitting -= onQuit;
        }
    }

    private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // Unity calls these private methods by name.
    private static void Call(MonoBehaviour[] behaviours, string name)
    {
        foreach (var behaviour in behaviours)
        {
            behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, null);
        }
    }
}
