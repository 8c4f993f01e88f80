using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host example: plays Unity's part. Builds the scenes, loads "Launcher", runs the frame loop
/// and turns typed lines (stdin, or a script file given as argument) into the player's input.
/// </summary>
public static class Program {
    public static int Main(string[] args) {
        var settings = Path.Combine(AppContext.BaseDirectory, "settings.txt");
        HostSetup.Start(settings);
        var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Console.WriteLine("host ready: " + Commands.Help);
        string line;
        while (!Runtime.QuitRequested && (line = input.ReadLine()) != null) {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Console.WriteLine(Commands.Execute(line));
        }
        HostSetup.Stop();
        return 0;
    }
}
