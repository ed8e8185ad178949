// The host's start: loads scene 0, then runs the typed commands from a script file or standard
// input, one a line, printing what each one prints.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Commands.Setup();
        Commands.Run("scene 0");
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            string output = Commands.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
    }
}
