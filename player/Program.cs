using System;
using System.Collections.Generic;

/// <summary>
/// dotnet run --project player [-- --prefs FILE] [--set Type.field=value]... [--editor]
/// then one command a line on standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = "PlayerPrefs.txt";
        var sets = new List<string>();
        bool editor = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--prefs": prefs = args[++i]; break;
                case "--set": sets.Add(args[++i]); break;
                case "--editor": editor = true; break;
                default: Console.Error.WriteLine("unknown option " + args[i] + " (--prefs FILE, --set Type.field=value, --editor)"); return 2;
            }
        }
        var player = new Player(Scene.Build(prefs, sets, editor));
        string line;
        while (!player.ended && (line = Console.ReadLine()) != null) player.Run(line);
        return 0;
    }
}
