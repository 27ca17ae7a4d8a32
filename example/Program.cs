using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: builds the named scene as Unity would load it, then runs frames on the commands read
/// from standard input, one a line:
///   step N | wait SECONDS | move X Y | press [X Y] | release | click PATH | print PATH | scene NAME
/// PATH names an object from its root, such as Canvas/SortBox/SortScrollRect/Sort/brow; X Y are
/// screen pixels from the bottom left.
/// Options: --data DIR (or GAME_DATA) for persistentDataPath, --assets DIR (or GAME_ASSETS) for
/// streamingAssetsPath, --platform NAME (e.g. Android) for Application.platform; DressUp takes saved
/// choices such as body=3 d=4, Ball takes time=SECONDS.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: example SCENE [key=value ...] [--data DIR] [--assets DIR] [--platform NAME] < commands");
            return 2;
        }
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Application.persistentDataPath;
        Application.streamingAssetsPath = Environment.GetEnvironmentVariable("GAME_ASSETS") ?? Application.streamingAssetsPath;
        for (int i = 1; i < args.Length; i++)
        {
            if (args[i] == "--data") Application.persistentDataPath = Path.GetFullPath(args[++i]);
            else if (args[i] == "--assets") Application.streamingAssetsPath = Path.GetFullPath(args[++i]);
            else if (args[i] == "--platform") Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]);
            else if (args[i].StartsWith("time=")) Scenes.ballTime = Number(args[i].Substring(5), 0);
            else
            {
                string[] pair = args[i].Split('=');
                GameData.instance.SetDressup(pair[0], int.Parse(pair[1]));
            }
        }
        Scenes.Register();
        SceneManager.LoadScene(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (!Run(line.Split(new[] { ' ' }, 2))) return 1;
        }
        return 0;
    }

    static bool Run(string[] command)
    {
        string arg = command.Length > 1 ? command[1] : "";
        switch (command[0])
        {
            case "step": Engine.Step(int.Parse(arg)); break;
            case "wait": Engine.Run(Number(arg, 0)); break;
            case "move": Engine.MouseMove(Number(arg, 0), Number(arg, 1)); break;
            case "press":
                if (arg.Length > 0) Engine.MouseMove(Number(arg, 0), Number(arg, 1));
                Engine.MouseDown();
                Engine.Step();
                break;
            case "release": Engine.MouseUp(); Engine.Step(); break;
            case "click":
                GameObject target = Scenes.Find(arg);
                if (target == null) Console.WriteLine("no object " + arg);
                else if (Engine.Click(target)) Engine.Step();
                break;
            case "print": Console.WriteLine(Scenes.Describe(arg)); break;
            case "scene": SceneManager.LoadScene(arg); break;
            default:
                Console.Error.WriteLine("unknown command: " + command[0]);
                return false;
        }
        return true;
    }

    static float Number(string arg, int index)
    {
        return float.Parse(arg.Split(' ')[index], CultureInfo.InvariantCulture);
    }
}
